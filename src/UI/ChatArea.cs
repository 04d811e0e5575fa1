/*
 * Shows the most recent chat lines as one word-wrapped label inside a scroll view. AddChatString
 * appends a line and drops the oldest ones beyond m_iMaxChatStringCount. On each GUI pass, DrawUI
 * joins the lines that are kept and sizes the scrolled content to that text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 聊天区域
    /// </summary>
    public class ChatArea : Frame
    {
        /// <summary>
        /// Cap on stored lines; with the cap at 20, the 21st added line pushes out the first.
        /// </summary>
        private int m_iMaxChatStringCount = 20;
        private List<string> m_lChatStrings = new List<string>();
        private Vector2 m_v2ScrollPosition = Vector2.zero;
        private GUIStyle m_gsTextStyle = new GUIStyle();

        public ChatArea(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            string strContent, Color clrTextColor, Texture2D texImage, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
        {
            Style.normal.background = texImage;
            m_gsTextStyle.normal.textColor = clrTextColor;
            m_gsTextStyle.wordWrap = true;
            m_gsTextStyle.alignment = TextAnchor.UpperLeft;
        }

        protected override void DrawUI()
        {
            if (!Visible)
            {
                return;
            }
            string strChatString = CombineString(m_lChatStrings);
            // The content rect is measured from the joined text with a width limit 20 pixels under
            // the area's width, and the scroll view scrolls over that rect; m_v2ScrollPosition
            // carries the scroll offset from one pass to the next.
            Rect scrollRect = GUILayoutUtility.GetRect(new GUIContent(strChatString), m_gsTextStyle,
                GUILayout.MaxWidth(Size.x - 20));
            m_v2ScrollPosition = GUI.BeginScrollView(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y),
                m_v2ScrollPosition, scrollRect);
            GUI.Label(scrollRect, strChatString, m_gsTextStyle);
            GUI.EndScrollView();
        }

        public void AddChatString(string str)
        {
            m_lChatStrings.Add(str);
            while (m_lChatStrings.Count > m_iMaxChatStringCount)
            {
                m_lChatStrings.RemoveAt(0);
            }
        }

        /// <summary>
        /// Each line is followed by a newline, so ["a", "b"] becomes "a\nb\n", and an empty list
        /// gives an empty string.
        /// </summary>
        private string CombineString(List<string> lStrings)
        {
            string ret = string.Empty;
            for (int i = 0; i < lStrings.Count; ++i)
            {
                ret += lStrings[i] + "\n";
            }
            return ret;
        }
    }
}
