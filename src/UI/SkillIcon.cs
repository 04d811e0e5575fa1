/*
 * Draws a skill button that shows the disabled look with the remaining seconds counted down on top
 * while a cooldown runs, and is a clickable icon otherwise. DrawUI picks the button style from the
 * cooldown and usability state, draws the icon texture over the button, then updates the elapsed
 * cooldown from Time.time and, when it runs out, ends it by showing the children with an effect.
 * The cooldown fields it reads and writes (IsCDing, start, total and elapsed time) are inherited,
 * not declared here.
 */
using STAR;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 技能图标控件
    /// </summary>
    public class SkillIcon : Icon
    {
        #region Public Methods

        /// <summary>
        /// 技能图标控件
        /// </summary>
        /// <param name="strName">控件名字</param>
        /// <param name="strAnchor">锚点</param>
        /// <param name="v2LocalPosition">相对于父控件的位置</param>
        /// <param name="v2Size">控件大小</param>
        /// <param name="strContent">控件上的文字</param>
        /// <param name="roTextOffset">文字的偏移量</param>
        /// <param name="clrNormalColor">正常状态下的颜色</param>
        /// <param name="clrHoverColor">鼠标滑过状态下的颜色</param>
        /// <param name="clrActiveColor">鼠标按下状态下的颜色</param>
        /// <param name="texNormalImage">正常状态下的图片</param>
        /// <param name="texHoverImage">鼠标滑过状态下的图片</param>
        /// <param name="texDisableImage">禁用状态下的图片</param>
        /// <param name="texActiveImage">鼠标点击状态下的图片</param>
        /// <param name="texIconImage">图标图片</param>
        public SkillIcon(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent, RectOffset roTextOffset, Color clrNormalColor, Color clrHoverColor, Color clrActiveColor, Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage, Texture2D texDisableImage, Texture2D texIconImage, string strHoverEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, roTextOffset, clrNormalColor, clrHoverColor, clrActiveColor, texNormalImage, texHoverImage, texActiveImage, texDisableImage, texIconImage, strHoverEffect)
        {
            // The countdown label uses the font from Singleton<DataCenter>.Instance.UIFontRoll, in
            // yellow, centered over the icon.
            m_gsCDStyle.font = Singleton<DataCenter>.Instance.UIFontRoll;
            m_gsCDStyle.normal.textColor = Color.yellow;
            m_gsCDStyle.alignment = TextAnchor.MiddleCenter;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// 绘制控件
        /// </summary>
        protected override void DrawUI()
        {
            if (IsCDing)
            {
                // Grows from 0.85 at the start by fraction * 15 / 85, reaching about 1.026 at the
                // end; halfway gives about 0.938. It uses the elapsed time from the previous pass,
                // since that is refreshed further down.
                m_v2CooldownScale = Vector2.one * (0.85f + m_fCDPassedTime / m_fCDTotalTime * 15f / 85f);

                // While cooling down, the button uses DisableStyle and a click only plays the
                // disabled-press sound; RaiseEvent is never reached.
                if (GUI.Button(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), string.Empty, DisableStyle))
                {
                    Singleton<STAR.Sound.UISoundManager>.Instance.PlaySound(STAR.Sound.UISoundManager.UISoundType.PressDisable, false);
                }
            }
            else if (Disabled || !CanBeUsed)
            {
                // Disabled or unusable skills look and sound the same as ones cooling down.
                if (GUI.Button(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), string.Empty, DisableStyle))
                {
                    Singleton<STAR.Sound.UISoundManager>.Instance.PlaySound(STAR.Sound.UISoundManager.UISoundType.PressDisable, false);
                }
            }
            else
            {
                // Only this branch raises the click event.
                if (GUI.Button(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), string.Empty, Style))
                {
                    RaiseEvent();
                }
            }

            // Drawn after the button, so the icon sits on top of the background in every state.
            if (IconImage != null)
            {
                GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), IconImage);
            }

            if (IsCDing)
            {
                // Elapsed time uses Time.time, which follows the game's time scale, unlike the
                // real-time clock used by SequenceAnimation.
                m_fCDPassedTime = Time.time - m_fCDStartTime;

                // On expiry the flag is cleared and EndCoolDown runs, but the label is still drawn
                // this pass; e.g. a 5 s cooldown checked at 5.02 s shows (int)(-0.02) + 1 = 1.
                if (m_fCDPassedTime >= m_fCDTotalTime)
                {
                    IsCDing = false;
                    EndCoolDown();
                }

                DrawCoolDown();
            }
        }

        protected override void EndCoolDown()
        {
            // Every child is made visible and given the "EndCooldown" effect, hidden or not.
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                m_frmChildren[i].Visible = true;
                m_frmChildren[i].AddEffect("EndCooldown");
            }
        }

        protected override void DrawCoolDown()
        {
            float fLeftCDTime = m_fCDTotalTime - m_fCDPassedTime;

            // Remaining seconds are truncated and 1 is added, so 2.3 s left shows 3 and 0.4 s left
            // shows 1.
            GUI.Label(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), ((int)fLeftCDTime + 1).ToString(), m_gsCDStyle);
        }

        #endregion Protected Methods

        #region Private Members
        //CD时间动画的缩放值
        private Vector2 m_v2CooldownScale = new Vector2();
        private GUIStyle m_gsCDStyle = new GUIStyle();
        #endregion Private Members
    }
}
