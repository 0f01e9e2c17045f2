/*
 * Pairs a flange pose path with an elbow pose path, copying each into an array; the constructor
 * throws ArgumentException when their lengths differ.
 */
using ABB.Robotics.Math;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SafeMoveAlgorithms
{
    public class RobotPath
    {
        public Matrix4[] FlangePath { get; private set; }
        public Matrix4[] ElbowPath { get; private set; }

        public RobotPath(IEnumerable<Matrix4> flangePath, IEnumerable<Matrix4> elbowPath)
        {
            FlangePath = flangePath.ToArray();
            ElbowPath = elbowPath.ToArray();

            if(FlangePath.Length != ElbowPath.Length)
                throw new ArgumentException("FlangePath, ElbowPath and TCPPositions must contain the same number of elements");
        }
    }
}
