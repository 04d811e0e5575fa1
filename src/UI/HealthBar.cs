/*
 * Extends Slider into an animated bar: setting Progress or calling SetProgress records a start
 * value and a time, and DrawUI then fades a strip between the old and new fill over
 * m_fHPChangeTime seconds. DrawUI also runs the timing state each pass, invoking the frame's event
 * while the fade runs, ChangeEvent each time a repeat cycle restarts, and EndEvent when the change
 * finishes. During repeats the target is full or empty according to m_bUp, and a highlight texture
 * marks the fill edge in whichever of four directions the bar uses.
 */
using UnityEngine;

namespace UI
{
    public class HealthBar : Slider
    {
        private Vector2 m_v2HighlightOffset = Vector2.zero;
        Texture2D m_texBackground;

        Texture2D m_texHighlight;

        /// <summary>
        /// Fill value the fade strip starts from; DrawUI resets it to 0 each time a fade window
        /// ends.
        /// </summary>
        private float m_HPChangeStartProgress = 1f;
        private float m_fHPChangeStartTime;
        /// <summary>
        /// Length of one fade window in seconds; nothing here changes it from 1.
        /// </summary>
        private float m_fHPChangeTime = 1f;
        private bool m_bHPChanging;
        private bool m_bUp = true;
        /// <summary>
        /// Extra fade cycles still to run; while above zero, DrawUI targets full or empty per m_bUp
        /// instead of m_fProgress.
        /// </summary>
        private int m_iRestartTime = 0;
        /// <summary>
        /// Fill edge that DrawUI draws against; copied from m_fProgress once no repeats remain.
        /// </summary>
        private float m_fTargetProgress = 0;

        public UIEvent ChangeEvent;
        public UIEvent EndEvent;

        /// <summary>
        /// Interpolates linearly from the start value to the target over the fade window. Example:
        /// start 1, target 0.4, a 1-second window and 0.25 seconds elapsed give 1 - 0.6 × 0.25 =
        /// 0.85.
        /// </summary>
        public float CurrentProgress
        {
            get
            {
                if (m_bHPChanging)
                {
                    return m_HPChangeStartProgress + (m_fTargetProgress - m_HPChangeStartProgress)
                        * (Time.time - m_fHPChangeStartTime) / m_fHPChangeTime;
                }
                else
                {
                    return m_fTargetProgress;
                }
            }
        }

        public float Progress
        {
            get
            {
                return m_fProgress;
            }
            set
            {
                // If a fade is running, the new start is derived from the fraction of the window
                // still left; if that falls below the new value, the previous progress is used
                // instead. The clock then restarts either way.
                if (m_bHPChanging)
                {
                    float fPassTime = Time.time - m_fHPChangeStartTime;

                    m_HPChangeStartProgress = (1 - fPassTime / m_fHPChangeTime) * (m_HPChangeStartProgress - m_fProgress) + m_fProgress - value;
                    if (m_HPChangeStartProgress < value)
                    {
                        m_HPChangeStartProgress = m_fProgress;
                    }
                }
                else
                {
                    m_HPChangeStartProgress = m_fProgress;
                }

                m_fHPChangeStartTime = Time.time;
                m_bHPChanging = true;

                m_fProgress = value;
            }
        }

        public HealthBar(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size
            , Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage
            , Texture2D texThumbNormalImage, Texture2D texThumbHoverImage, Texture2D texThumbActiveImage, string strDirection, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, texNormalImage, texHoverImage, texThumbNormalImage, texThumbHoverImage, texThumbActiveImage, strDirection, strEffect)
        {
            // The active image serves as the background over the empty part and the thumb normal
            // image as the edge highlight.
            m_texBackground = texActiveImage;
            m_texHighlight = texThumbNormalImage;
            // Centers the highlight on the fill edge: width / 2 is integer division, so a
            // 15-pixel-wide texture gives -7, and a bar height of 20 with a texture height of 24
            // gives a y offset of -2.
            m_v2HighlightOffset.x = -(texThumbNormalImage.width / 2);
            m_v2HighlightOffset.y = (v2Size.y - texThumbNormalImage.height) / 2;
        }

        protected override void DrawUI()
        {
            if (m_texInProgress != null)
            {
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_texInProgress);
            }

            float fDecay = 0;
            if (m_bHPChanging)
            {
                // Elapsed time since the change started drives the fade window.
                float fPassTime = Time.time - m_fHPChangeStartTime;
                // Inside the window fDecay falls linearly from 1 to 0, and the inherited m_eEvent
                // fires on every draw, not just once.
                if (fPassTime <= m_fHPChangeTime)
                {
                    fDecay = 1 - fPassTime / m_fHPChangeTime;

                    if (m_eEvent != null)
                    {
                        m_eEvent.Invoke();
                    }
                }
                else
                {
                    // Once the window has passed, the start resets to 0; a remaining repeat
                    // restarts the clock and fires ChangeEvent, otherwise the change stops and
                    // EndEvent fires.
                    fDecay = 0;
                    m_HPChangeStartProgress = 0f;
                    if (m_iRestartTime > 0)
                    {
                        m_iRestartTime--;
                        m_fHPChangeStartTime = Time.time;
                        if (ChangeEvent != null)
                        {
                            ChangeEvent.Invoke();
                        }
                    }
                    else
                    {
                        m_bHPChanging = false;
                        if (EndEvent != null)
                        {
                            EndEvent.Invoke();
                        }
                    }
                }
            }
            // The target is computed after the repeat count may have just dropped, so the final
            // cycle already targets m_fProgress. Example: SetProgress(0.2, 0.6, true, 2) targets 1
            // for two windows, firing ChangeEvent after each, then targets 0.6 for a third window
            // that ends with EndEvent.
            if (m_iRestartTime == 0)
            {
                m_fTargetProgress = m_fProgress;
            }
            else if (m_iRestartTime > 0)
            {
                if (m_bUp)
                {
                    m_fTargetProgress = 1f;
                }
                else
                {
                    m_fTargetProgress = 0f;
                }
            }

            // Each branch draws the background over the empty part, the fade strip from the fill
            // edge scaled by fDecay, and the highlight at the edge unless the bar is full. Example
            // for lefttoright with Size.x 200, target 0.4, start 0.7 and fDecay 0.5: the
            // background starts at x+80 with width 120, and the strip starts at x+80 with width
            // 30.
            switch (m_eDirection)
            {
                case EDirectionType.lefttoright:
                    if (m_texBackground != null)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x + Size.x * m_fTargetProgress, WorldPosition.y, Size.x * (1 - m_fTargetProgress), Size.y), m_texBackground);
                    }

                    if (m_texOutProgress != null && m_bHPChanging)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x + Size.x * m_fTargetProgress, WorldPosition.y
                            , Size.x * (m_HPChangeStartProgress - m_fTargetProgress) * fDecay, Size.y), m_texOutProgress);
                    }

                    if (m_texHighlight != null && m_fTargetProgress < 1.0f)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x + Size.x * m_fTargetProgress + m_v2HighlightOffset.x, WorldPosition.y + m_v2HighlightOffset.y
                            , m_texHighlight.width, m_texHighlight.height), m_texHighlight);
                    }
                    break;
                case EDirectionType.righttoleft:
                    if (m_texBackground != null)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, Size.x * (1 - m_fTargetProgress), Size.y), m_texBackground);
                    }

                    if (m_texOutProgress != null && m_bHPChanging)
                    {
                        // Places the strip so that it ends at the fill edge Size.x × (1 - target)
                        // and shrinks toward it; with the numbers above it spans x+90 to x+120.
                        GUI.DrawTexture(new Rect(WorldPosition.x + Size.x * (1 - m_HPChangeStartProgress) + Size.x * (m_HPChangeStartProgress - m_fTargetProgress) * (1 - fDecay)
                            , WorldPosition.y, Size.x * (m_HPChangeStartProgress - m_fTargetProgress) * fDecay, Size.y), m_texOutProgress);
                    }

                    if (m_texHighlight != null && m_fTargetProgress < 1.0f)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x + Size.x * (1 - m_fTargetProgress) + m_v2HighlightOffset.x, WorldPosition.y + m_v2HighlightOffset.y
                            , m_texHighlight.width, m_texHighlight.height), m_texHighlight);
                    }
                    break;
                case EDirectionType.uptodown:
                    if (m_texBackground != null)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y + Size.y * m_fTargetProgress, Size.x, Size.y * (1 - m_fTargetProgress)), m_texBackground);
                    }

                    if (m_texOutProgress != null && m_bHPChanging)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y + Size.y * m_fTargetProgress
                            , Size.x, Size.y * (m_HPChangeStartProgress - m_fTargetProgress) * fDecay), m_texOutProgress);
                    }

                    if (m_texHighlight != null && m_fTargetProgress < 1.0f)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HighlightOffset.x, WorldPosition.y + Size.y * m_fTargetProgress + m_v2HighlightOffset.y
                            , m_texHighlight.width, m_texHighlight.height), m_texHighlight);
                    }
                    break;
                case EDirectionType.downtoup:
                    if (m_texBackground != null)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y * (1 - m_fTargetProgress)), m_texBackground);
                    }

                    if (m_texOutProgress != null && m_bHPChanging)
                    {
                        // Vertical counterpart of the righttoleft strip, ending at the fill edge
                        // Size.y × (1 - target).
                        GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y + Size.y * (1 - m_HPChangeStartProgress) + Size.y * (m_HPChangeStartProgress - m_fTargetProgress) * (1 - fDecay)
                            , Size.x, Size.y * (m_HPChangeStartProgress - m_fTargetProgress) * fDecay), m_texOutProgress);
                    }

                    if (m_texHighlight != null && m_fTargetProgress < 1.0f)
                    {
                        GUI.DrawTexture(new Rect(WorldPosition.x + m_v2HighlightOffset.x, WorldPosition.y + Size.y * (1 - m_fTargetProgress) + m_v2HighlightOffset.y
                            , m_texHighlight.width, m_texHighlight.height), m_texHighlight);
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts a change with an explicit start and end instead of deriving the start from the
        /// current value; bUp picks full or empty for repeat cycles, and iRestartTime counts the
        /// extra fade windows.
        /// </summary>
        public void SetProgress(float fStartProgress, float fEndProgress, bool bUp = true, int iRestartTime = 0)
        {
            m_HPChangeStartProgress = fStartProgress;
            m_fProgress = fEndProgress;
            m_bUp = bUp;
            m_iRestartTime = iRestartTime;
            m_fHPChangeStartTime = Time.time;
            m_bHPChanging = true;
        }
    }
}
