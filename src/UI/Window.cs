/*
 * Draws a frame inside a Unity GUI window. Draw opens the window at the frame's world rectangle
 * with the frame's style, and Unity calls DoWindow to paint the frame's normal content inside it.
 */
using UnityEngine;
using STAR;
using STAR.Input;
using STAR.Util;
namespace UI
{
    /// <summary>
    /// window
    /// </summary>
    public class Window : Frame
    {
        int m_iWindowID;
        bool m_bNeedAlign;
        /// <summary>
        /// Shared by all windows: each constructor takes the next value, so the first window gets
        /// ID 0 and the next gets 1, which gives GUI.Window a distinct ID per window.
        /// </summary>
        private static int m_iLastWindowID = 0;
        #region 构造与析构

        public Window(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent, Color clrTextColor, Texture2D texImage, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
        {
            Style.normal.textColor = clrTextColor;
            Style.normal.background = texImage;
            Style.alignment = TextAnchor.UpperCenter;
            m_iWindowID = m_iLastWindowID++;
        }

        #endregion

        #region 回调函数

        public override void Draw(bool bNeedAlign)
        {
            if (Visible == false)
            {
                return;
            }
            // Stored in a field because the GUI.Window callback only receives the window ID, so
            // DoWindow reads the align flag from here.
            m_bNeedAlign = bNeedAlign;
            GUI.Window(m_iWindowID, new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), DoWindow, string.Empty, Style);
        }
        private void DoWindow(int iWindowID)
        {
            base.Draw(m_bNeedAlign);
        }

        #endregion
    }
}
