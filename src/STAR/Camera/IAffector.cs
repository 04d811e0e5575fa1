/*
 * A camera effect started on a CameraInstance through Enter and advanced through Update.
 */
using UnityEngine;

namespace STAR.Camera
{
    /// <summary>
    /// 摄像机受到力的作用的模拟。
    /// </summary>
    public interface IAffector 
    {
        bool Enter(CameraInstance ci);
        bool Update();
    }
}
