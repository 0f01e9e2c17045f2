using System;

namespace SafeMoveCommon
{
    /// <summary>
    /// Thrown when an algorithm cannot produce its result from the given input.
    /// </summary>
    public class AlgorithmException : Exception
    {
        public AlgorithmException(string message)
            : base(message)
        {
        }

        public AlgorithmException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
