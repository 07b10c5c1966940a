/*
 * Hands out a new OpenCV-based camera reader each time it is asked.
 */
using GALRAZO.Camera;

namespace GALRAZO.Camera
{
    public class CameraFactory
    {
        internal static ICameraReader  getReader(CameraSettings Settings)
        {
            return new CameraReaderOpenCV();
        }

    }
}
