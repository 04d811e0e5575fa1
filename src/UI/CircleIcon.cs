/*
 * Draws a clockwise cooldown cover over a round icon from four corner triangle textures and four
 * corner arc textures loaded in the constructor. DrawCoolDown turns m_fCDPassedTime /
 * m_fCDTotalTime into an angle from 0 to 2π, measured clockwise from straight up, and picks one of
 * four branches by quarter. Each branch draws the partly swept quarter with a rotated arc plus
 * triangles, then covers the quarters not yet reached in full, so the covered area shrinks as time
 * passes.
 */
using UnityEngine;
namespace UI
{
    public class CircleIcon : Icon
    {
        private Texture2D m_texCDTriImageur;
        private Texture2D m_texCDTriImagedr;
        private Texture2D m_texCDTriImagedl;
        private Texture2D m_texCDTriImageul;
        private Texture2D m_texCDArcImageur;
        private Texture2D m_texCDArcImagedr;
        private Texture2D m_texCDArcImagedl;
        private Texture2D m_texCDArcImageul;
        public CircleIcon(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent,
            RectOffset roTextOffset, Color clrNormalColor, Color clrHoverColor, Color clrActiveColor,
            Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage, Texture2D texDisableImage,
            Texture2D texIconImage, string strHoverEffect) :
            base(strName, strAnchor, v2LocalPosition, v2Size, strContent, roTextOffset, clrNormalColor, clrHoverColor,
                 clrActiveColor, texNormalImage, texHoverImage, texActiveImage, texDisableImage, texIconImage,
                 strHoverEffect)
        {
            // Resources.Load returns null for a missing asset, and the as cast leaves a wrongly
            // typed one null too.
            m_texCDTriImageur = Resources.Load("Texture2D/sanjiao3", typeof(Texture2D)) as Texture2D;//right up    三角形
            m_texCDTriImagedr = Resources.Load("Texture2D/sanjiao4", typeof(Texture2D)) as Texture2D;//right down
            m_texCDTriImagedl = Resources.Load("Texture2D/sanjiao5", typeof(Texture2D)) as Texture2D;//left down
            m_texCDTriImageul = Resources.Load("Texture2D/sanjiao1", typeof(Texture2D)) as Texture2D;//left up
            m_texCDArcImageur = Resources.Load("Texture2D/huxing1", typeof(Texture2D)) as Texture2D;//right up    扇形
            m_texCDArcImagedr = Resources.Load("Texture2D/huxing2", typeof(Texture2D)) as Texture2D;//right down
            m_texCDArcImagedl = Resources.Load("Texture2D/huxing3", typeof(Texture2D)) as Texture2D;//left down
            m_texCDArcImageul = Resources.Load("Texture2D/huxing4", typeof(Texture2D)) as Texture2D;//left up
        }
        protected override void DrawCoolDown()
        {
            // Example: 3 s passed of 12 gives 0.25 × 2π = π/2, which falls into the second branch.
            // A zero total time makes this NaN or infinite. A fraction of 1 or more, or below 0,
            // gives an angle outside [0, 2π). In all these cases no branch matches and nothing is
            // drawn.
            float radian = m_fCDPassedTime / m_fCDTotalTime * 2 * Mathf.PI;
            if (radian >= 0 && radian < Mathf.PI / 2)
            {
                // (a, b) is the offset of the sweep point on a circle of radius m_v2HalfSize.x
                // around WorldPosition + m_v2HalfSize, with b measured upward because GUI y grows
                // downward; at radian 0, a = 0 and b = m_v2HalfSize.x, the top of the circle.
                float a = Mathf.Sin(radian) * m_v2HalfSize.x;
                float b = Mathf.Cos(radian) * m_v2HalfSize.x;
                // fraction × 180 equals half the radian angle in degrees, the same rule the later
                // branches apply to the angle within their quarter.
                float angle = m_fCDPassedTime / m_fCDTotalTime * 180;
                Vector2 pos = new Vector2(WorldPosition.x + m_v2HalfSize.x + a, WorldPosition.y + m_v2HalfSize.y - b);
                // RotateAroundPivot changes GUI.matrix for everything drawn after it, so the
                // matching call with −angle right after the arc keeps the triangles and whole
                // quarters unrotated.
                GUIUtility.RotateAroundPivot(angle, pos);
                // The arc rect shrinks linearly from full quarter size at radian 0 to zero at π/2;
                // at π/4 it is half the quarter in each direction.
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x + a,
                    WorldPosition.y + m_v2HalfSize.y - b,
                    ((Mathf.PI / 2 - radian) / (Mathf.PI / 2)) * m_v2HalfSize.x,
                    ((Mathf.PI / 2 - radian) / (Mathf.PI / 2)) * m_v2HalfSize.y),
                    m_texCDArcImageur);
                GUIUtility.RotateAroundPivot(-angle, pos);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                    WorldPosition.y + m_v2HalfSize.y - b,
                    a, b), m_texCDTriImageul);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x + a,
                    WorldPosition.y + m_v2HalfSize.y - b,
                    m_v2HalfSize.x - a, b),
                    m_texCDTriImageur);
                // The three quarters the sweep has not reached yet are covered whole, each with
                // its triangle and arc texture.
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDTriImageul);
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDArcImageul);
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y + m_v2HalfSize.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDTriImagedl);
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y + m_v2HalfSize.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDArcImagedl);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x, WorldPosition.y + m_v2HalfSize.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDTriImagedr);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x, WorldPosition.y + m_v2HalfSize.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDArcImagedr);
            }
            else if (radian >= Mathf.PI / 2 && radian < Mathf.PI)
            {
                // Second quarter: a is the sweep point's distance right of the centre and b its
                // distance below it; e.g. at 3π/4 both are about 0.707 × m_v2HalfSize.x.
                float a = Mathf.Sin(radian) * m_v2HalfSize.x;
                float b = -Mathf.Cos(radian) * m_v2HalfSize.x;
                // Unlike the first quadrant, this angle is a radian difference divided by 2 and
                // then converted to the degrees that the rotation expects.
                float angle = (radian - Mathf.PI / 2) / 2 * Mathf.Rad2Deg;
                Vector2 pos = new Vector2(WorldPosition.x + m_v2HalfSize.x + a / 2, WorldPosition.y + m_v2HalfSize.y + b);
                GUIUtility.RotateAroundPivot(angle, pos);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                    WorldPosition.y + m_v2HalfSize.y + b, a, a), m_texCDArcImagedr);
                GUIUtility.RotateAroundPivot(-angle, pos);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                    WorldPosition.y + m_v2HalfSize.y,
                    a, b), m_texCDTriImageur);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                    WorldPosition.y + m_v2HalfSize.y + b,
                    a, m_v2HalfSize.y - b), m_texCDTriImagedr);
                // The upper-right quarter is no longer covered; only the two left quarters, not
                // yet reached, are still drawn whole.
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDTriImageul);
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDArcImageul);
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y + m_v2HalfSize.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDTriImagedl);
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y + m_v2HalfSize.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDArcImagedl);
            }
            else if (radian >= Mathf.PI && radian < Mathf.PI / 2 * 3)
            {
                // Third quarter: a is the distance left of the centre and b the distance below it,
                // both positive for radian between π and 3π/2.
                float a = -Mathf.Sin(radian) * m_v2HalfSize.x;
                float b = -Mathf.Cos(radian) * m_v2HalfSize.x;
                float angle = (radian - Mathf.PI) / 2 * Mathf.Rad2Deg;
                Vector2 pos = new Vector2(WorldPosition.x + (m_v2HalfSize.x - a) / 2, WorldPosition.y + m_v2HalfSize.y + b / 2);
                GUIUtility.RotateAroundPivot(angle, pos);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                    WorldPosition.y + m_v2HalfSize.y,
                    b, b), m_texCDArcImagedl);
                GUIUtility.RotateAroundPivot(-angle, pos);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x - a,
                    WorldPosition.y + m_v2HalfSize.y,
                    a, b), m_texCDTriImagedr);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                    WorldPosition.y + m_v2HalfSize.y,
                    m_v2HalfSize.x - a, b), m_texCDTriImagedl);
                // Only the upper-left quarter remains covered whole.
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDTriImageul);
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, m_v2HalfSize.x, m_v2HalfSize.y), m_texCDArcImageul);
            }
            else if (radian >= Mathf.PI / 2 * 3 && radian < Mathf.PI * 2)//三角形的切线旋转，求边长。
            {
                // Last quarter: the cover is only a triangle in the upper-left quarter, whose
                // width is the tangent of the angle still to go times m_v2HalfSize.y; at 7π/4,
                // tan(π/4) = 1 makes it m_v2HalfSize.y, and as radian nears 2π the width falls to
                // 0.
                float a = Mathf.Tan(Mathf.PI * 2 - radian) * m_v2HalfSize.y;
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x - a,
                   WorldPosition.y, a, m_v2HalfSize.y), m_texCDTriImageul);
            }
        }
    }
}
