/*
 * A camera tracker started by Enter; Update writes the position and rotation through its ref
 * parameters.
 */
using UnityEngine;

namespace STAR.Camera
{
    /// <summary>
    /// 跟踪其他对象的移动来调整摄像机的视角。
    /// </summary>
    public interface ITracker
    {
        bool Enter(CameraInstance cameraInstance);
        bool Update(ref Vector3 pos, ref Quaternion rot);
    }
}
