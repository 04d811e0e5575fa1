/*
 * Shows a countdown as mm:ss text, counting whole seconds since LeftTime was last set, and runs
 * m_eEvent on each draw once the time is used up.
 */
using UnityEngine;
namespace UI
{
    public class CountdownLabel : Label
    {
        private int m_iLeftTime;
        private float m_fStartTime;
        public CountdownLabel(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            string strContent, TextAnchor taTextAnchor, Color clrTextColor, Texture2D texImage, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, taTextAnchor, clrTextColor, texImage, strEffect)
        { }
        protected override void DrawUI()
        {
            // Truncating to whole seconds leaves the text empty for the first second, as the
            // LeftTime setter left it. Example: LeftTime 125 with 5.4 s passed gives 5, leaving
            // 120, which is 0 s and 2 min, shown as "02:00".
            int passedTime = (int)(Time.time - m_fStartTime);
            if (passedTime >= 1)
            {
                int leftTime = m_iLeftTime - passedTime;
                if (leftTime >= 0)
                {
                    int sec = leftTime % 60;
                    string secText = sec.ToString();
                    if (sec < 10)
                    {
                        secText = "0" + sec.ToString();
                    }
                    int min = (leftTime - sec) / 60;
                    string minText = min.ToString();
                    if (min < 10)
                    {
                        minText = "0" + min.ToString();
                    }
                    Text = minText + ":" + secText;
                }
                else
                {
                    // Nothing here resets m_fStartTime or m_iLeftTime, so once the count runs out
                    // this branch runs on every draw and Text keeps its last value.
                    if (m_eEvent != null)
                    {
                        m_eEvent.Invoke();
                    }
                }
            }
            base.DrawUI();
        }
        public int LeftTime
        {
            get
            {
                return m_iLeftTime;
            }
            set
            {
                m_iLeftTime = value;
                m_fStartTime = Time.time;
                Text = string.Empty;
            }
        }
    }
}
