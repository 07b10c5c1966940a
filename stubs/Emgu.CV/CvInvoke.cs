// Stand-in for Emgu CV, which is not served: the image operations the program calls, handed on to
// OpenCvSharp's Cv2.
using System.Drawing;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        /// <summary>
        /// Returns the threshold used, the one Otsu chose when ThresholdType.Otsu is given.
        /// </summary>
        public static double Threshold(IInputArray src, IInputArray dst, double threshold, double maxValue, ThresholdType thresholdType)
        {
            return Cv.Cv2.Threshold(src.CvMat, dst.CvMat, threshold, maxValue, (Cv.ThresholdTypes)thresholdType);
        }

        public static void BitwiseNot(IInputArray src, IInputArray dst)
        {
            Cv.Cv2.BitwiseNot(src.CvMat, dst.CvMat);
        }

        public static Mat GetStructuringElement(ElementShape shape, Size ksize, Point anchor)
        {
            return new Mat(Cv.Cv2.GetStructuringElement((Cv.MorphShapes)shape, new Cv.Size(ksize.Width, ksize.Height), new Cv.Point(anchor.X, anchor.Y)));
        }

        public static void MorphologyEx(IInputArray src, IInputArray dst, MorphOp operation, IInputArray kernel, Point anchor, int iterations, BorderType borderType, MCvScalar borderValue)
        {
            Cv.Cv2.MorphologyEx(src.CvMat, dst.CvMat, (Cv.MorphTypes)operation, kernel.CvMat, new Cv.Point(anchor.X, anchor.Y), iterations, (Cv.BorderTypes)borderType);
        }
    }
}
