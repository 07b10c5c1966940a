// Stand-in for Emgu CV, which is not served: the structures and enums the program uses.
using System.Drawing;

namespace Emgu.CV.Structure
{
    public struct Bgr { }

    public struct Gray
    {
        public Gray(double intensity) { Intensity = intensity; }
        public double Intensity { get; set; }
    }

    public struct MCvScalar { }

    public struct CircleF
    {
        public CircleF(PointF center, float radius) { Center = center; Radius = radius; }
        public PointF Center { get; set; }
        public float Radius { get; set; }
    }
}

namespace Emgu.CV.CvEnum
{
    public enum CapProp { Fps = 5, FrameCount = 7 }
    public enum ThresholdType { Binary = 0, Otsu = 8 }
    public enum ElementShape { Rectangle = 0 }
    public enum MorphOp { Close = 3 }
    public enum BorderType { Default = 4 }
}
