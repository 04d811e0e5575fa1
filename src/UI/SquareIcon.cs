/*
 * Draws a square cooldown overlay over an icon, covering the part of the square that a sweep line
 * has not yet reached. The sweep starts at twelve o'clock, moves clockwise, and follows the ratio
 * of m_fCDPassedTime to m_fCDTotalTime. The constructor loads five textures from Resources and
 * hands every other argument to Icon unchanged. On each call, DrawCoolDown turns elapsed time into
 * an angle and picks one of eight 45-degree sectors. It then covers the unswept area with
 * whole-quadrant rectangles plus one strip sized by a tangent. WorldPosition is the top-left
 * corner, m_v2HalfSize is the size of each quadrant, and GUI y grows downward, so y + half height
 * is the lower half.
 */
using UnityEngine;
using STAR;

namespace UI
{
    /// <summary>
    /// Adds only cooldown drawing and its textures; layout, colors, images and hover effect all go
    /// to Icon.
    /// </summary>
    public class SquareIcon : Icon
    {
        /// <summary>
        /// Strip texture drawn in the top-right quadrant while the angle is below a quarter turn.
        /// </summary>
        private Texture2D m_texCDTriImageur;
        /// <summary>
        /// Strip texture drawn in the bottom-right quadrant while the angle is between a quarter
        /// and a half turn.
        /// </summary>
        private Texture2D m_texCDTriImagedr;
        /// <summary>
        /// Strip texture drawn in the bottom-left quadrant while the angle is between a half and
        /// three-quarters of a turn.
        /// </summary>
        private Texture2D m_texCDTriImagedl;
        /// <summary>
        /// Strip texture drawn in the top-left quadrant during the last quarter turn.
        /// </summary>
        private Texture2D m_texCDTriImageul;
        /// <summary>
        /// Filler stretched over whole unswept quadrants and over the rest of the current quadrant
        /// beyond the strip.
        /// </summary>
        private Texture2D m_texCDRectImage;

        public SquareIcon(
            string      strName,
            string      strAnchor,
            Vector2     v2LocalPosition,
            Vector2     v2Size,
            string      strContent,
            RectOffset  roTextOffset,
            Color       clrNormalColor,
            Color       clrHoverColor,
            Color       clrActiveColor,
            Texture2D   texNormalImage,
            Texture2D   texHoverImage,
            Texture2D   texActiveImage,
            Texture2D   texDisableImage,
            Texture2D   texIconImage,
            string      strHoverEffect)
            : base(strName,
                   strAnchor,
                   v2LocalPosition,
                   v2Size,
                   strContent,
                   roTextOffset,
                   clrNormalColor,
                   clrHoverColor,
                   clrActiveColor,
                   texNormalImage,
                   texHoverImage,
                   texActiveImage,
                   texDisableImage,
                   texIconImage,
                   strHoverEffect)
        {
            // Loaded per instance by Resources path; if an asset is missing, Resources.Load
            // returns null and the field stays null.
            m_texCDTriImageur = (Texture2D)Resources.Load("Texture2D/sanjiao1", typeof(Texture2D));
            m_texCDTriImagedr = (Texture2D)Resources.Load("Texture2D/sanjiao3", typeof(Texture2D));
            m_texCDTriImagedl = (Texture2D)Resources.Load("Texture2D/sanjiao4", typeof(Texture2D));
            m_texCDTriImageul = (Texture2D)Resources.Load("Texture2D/sanjiao5", typeof(Texture2D));
            m_texCDRectImage = (Texture2D)Resources.Load("Texture2D/sanjiao2", typeof(Texture2D));
        }

        /// <summary>
        /// Each sector draws the strip where the sweep line crosses the current quadrant and, where
        /// needed, fills that quadrant's remainder. It then fills every quadrant the sweep has not
        /// reached; quadrants already swept get no draw call.
        /// </summary>
        protected override void DrawCoolDown()
        {
            // Maps the elapsed fraction onto a full turn: 3 of 12 seconds gives 0.25 * 2π = π/2,
            // which is the third sector. When passed equals total the angle is exactly 2π, and
            // like a negative value or a NaN from a zero total it matches no branch, so nothing is
            // drawn.
            float fAngle = m_fCDPassedTime / m_fCDTotalTime * 2.0f * Mathf.PI;

            if (fAngle >= 0 &&
                fAngle < Mathf.PI / 4.0f)
            {
                // Sector 0: the sweep line leaves the centre clockwise from straight up and meets
                // the top edge tan(a)*hy right of centre, and this value is used as the strip's
                // width. For a = π/8 and a half size of 32, tan ≈ 0.414 and the strip is about
                // 13.25 wide. At a = 0 the width is zero and the filler covers the whole top-right
                // quadrant.
                float fHeight = Mathf.Tan(fAngle) * m_v2HalfSize.y;
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                                         WorldPosition.y,
                                         fHeight,
                                         m_v2HalfSize.y),
                                m_texCDTriImageur);
                // Rest of the top-right quadrant to the right of the strip.
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x + fHeight,
                                         WorldPosition.y,
                                         m_v2HalfSize.x - fHeight,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                // The other three quadrants are untouched by the sweep, so each gets full filler.
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
            }
            else if (fAngle >= Mathf.PI / 4.0f &&
                     fAngle < Mathf.PI / 2.0f)
            {
                // Sector 1: the line now meets the right edge hx*tan(90° - a) above the centre. At
                // 45° this equals hx, so the strip spans the quadrant's full height, and it
                // shrinks to zero at 90°.
                float fWidth = Mathf.Tan(Mathf.PI / 2.0f - fAngle) * m_v2HalfSize.x;
                // Strip hugs the bottom of the top-right quadrant, starting at the crossing point
                // and ending at the centre line.
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                                         WorldPosition.y + m_v2HalfSize.y - fWidth,
                                         m_v2HalfSize.x,
                                         fWidth),
                                m_texCDTriImageur);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
            }
            else if (fAngle >= Mathf.PI / 2.0f &&
                     fAngle < Mathf.PI * 3.0f / 4.0f)
            {
                // Sector 2: the top-right quadrant is fully swept and no longer drawn. The line
                // meets the right edge hx*tan(a - 90°) below the centre.
                float fWidth = Mathf.Tan(fAngle - Mathf.PI / 2.0f) * m_v2HalfSize.x;
                // Strip along the top of the bottom-right quadrant down to the crossing point.
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x,
                                         fWidth),
                                m_texCDTriImagedr);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                // Part of the bottom-right quadrant below the strip.
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                                         WorldPosition.y + m_v2HalfSize.y + fWidth,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y - fWidth),
                                m_texCDRectImage);
            }
            else if (fAngle >= Mathf.PI * 3.0f / 4.0f &&
                     fAngle < Mathf.PI)
            {
                // Sector 3: the line meets the bottom edge hy*tan(180° - a) right of centre. The
                // strip therefore narrows to zero at the half turn, leaving only the two left
                // quadrants filled.
                float fHeight = Mathf.Tan(Mathf.PI - fAngle) * m_v2HalfSize.y;
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         fHeight,
                                         m_v2HalfSize.y),
                                m_texCDTriImagedr);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
            }
            else if (fAngle >= Mathf.PI &&
                     fAngle < Mathf.PI * 5.0f / 4.0f)
            {
                // Sector 4: the line meets the bottom edge hy*tan(a - 180°) left of centre. The
                // strip is anchored at the vertical centre line and grows leftward.
                float fHeight = Mathf.Tan(fAngle - Mathf.PI) * m_v2HalfSize.y;
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x - fHeight,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         fHeight,
                                         m_v2HalfSize.y),
                                m_texCDTriImagedl);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
                // Left part of the bottom-left quadrant not yet reached, narrowed by the strip
                // width.
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x - fHeight,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
            }
            else if (fAngle >= Mathf.PI * 5.0f / 4.0f &&
                     fAngle < Mathf.PI * 3.0f / 2.0f)
            {
                // Sector 5: the line meets the left edge hx*tan(270° - a) below the centre. The
                // strip covers the top of the bottom-left quadrant down to that point, and only
                // the top-left quadrant stays fully filled.
                float fWidth = Mathf.Tan(Mathf.PI * 3.0f / 2.0f - fAngle) * m_v2HalfSize.x;
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y + m_v2HalfSize.y,
                                         m_v2HalfSize.x,
                                         fWidth),
                                m_texCDTriImagedl);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y),
                                m_texCDRectImage);
            }
            else if (fAngle >= Mathf.PI * 3.0f / 2.0f &&
                     fAngle < Mathf.PI * 7.0f / 4.0f)
            {
                // Sector 6: the line meets the left edge hx*tan(a - 270°) above the centre. The
                // strip lies at the bottom of the top-left quadrant, with filler above it.
                float fWidth = Mathf.Tan(fAngle - Mathf.PI * 3.0f / 2.0f) * m_v2HalfSize.x;
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y + m_v2HalfSize.y - fWidth,
                                         m_v2HalfSize.x,
                                         fWidth),
                                m_texCDTriImageul);
                GUI.DrawTexture(new Rect(WorldPosition.x,
                                         WorldPosition.y,
                                         m_v2HalfSize.x,
                                         m_v2HalfSize.y - fWidth),
                                m_texCDRectImage);
            }
            else if (fAngle >= Mathf.PI * 7.0f / 4.0f &&
                     fAngle < Mathf.PI * 2.0f)
            {
                // Sector 7: the line meets the top edge hy*tan(360° - a) left of centre. Only a
                // strip ending at the vertical centre line remains, shrinking to zero width as the
                // turn completes.
                float fHeight = Mathf.Tan(Mathf.PI * 2.0f - fAngle) * m_v2HalfSize.y;
                GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HalfSize.x - fHeight,
                                         WorldPosition.y,
                                         fHeight,
                                         m_v2HalfSize.y),
                                m_texCDTriImageul);
            }
        }
    }
}
