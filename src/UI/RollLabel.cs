/*
 * Label that animates a slot-machine style roll through a fixed list of strings. Roll starts the
 * animation from the current index. Each DrawUI call derives a phase from elapsed time, advances
 * the index whenever the phase wraps, and slides the label vertically along a cosine curve. It
 * stops once enough steps have passed and the target string sits at mid-phase. RollIndex and
 * EndRoll stop the roll by jumping straight to an index.
 */
using UnityEngine;

namespace UI
{
	public class RollLabel : Frame
	{
		#region Variables

		private string[] m_aContents;

		private int m_iRollIndex;

		private int m_iStartIndex;

		private int m_iTargetIndex;

		private int m_iRollCount;

		private bool m_bRolling;

		private float m_fStartTime;

		private float m_fLastRollTime;

		/// <summary>
		/// Steps advanced since the last stop. It is reset only when a roll finishes on its own.
		/// </summary>
		private float m_iTotalRollCount;

		/// <summary>
		/// Steps per second. At 7, a new string appears about every 0.14 s.
		/// </summary>
		private float m_fRollSpeed = 7f;

		#endregion

		#region Frame

		public RollLabel(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
			string[] aContents, TextAnchor taTextAnchor, Color clrTextColor, Texture2D texImage, string strEffect)
			: base(strName, strAnchor, v2LocalPosition, v2Size, string.Empty, strEffect)
		{
			m_aContents = aContents;

			Style.normal.textColor = clrTextColor;
			Style.normal.background = texImage;
			Style.alignment = taTextAnchor;
		}

		#endregion

		#region Draw

		protected override void DrawUI()
		{
			if(!Visible)
			{
				return;
			}

			// roll state
			float fCurrentRollTime = 0.5f + (Time.time - m_fStartTime) * m_fRollSpeed;
			float fCurrentRollTimeFloor = (int)fCurrentRollTime;

			// The phase lies in [0,1). The 0.5 offset starts a new roll at mid-phase, where the
			// label is centred. For example, 0.3 s after Roll at speed 7: 0.5 + 2.1 = 2.6, floor
			// 2, phase 0.6.
			fCurrentRollTime = fCurrentRollTime - fCurrentRollTimeFloor;

			// Stops only when three things hold: more than rollCount full passes plus the start
			// index have been counted, the target is showing, and the phase is within 0.1 of the
			// centre. For example, with 5 strings, rollCount 2 and start 1, it needs at least 12
			// steps, then the next centred appearance of the target.
			if(m_iTotalRollCount > m_iRollCount * m_aContents.Length + m_iStartIndex &&
				m_iRollIndex == m_iTargetIndex && Mathf.Abs(fCurrentRollTime - 0.5f) < 0.1f)
			{
				m_iTotalRollCount = 0;
				m_bRolling = false;
			}

			// roll
			if(m_bRolling)
			{
				// A phase lower than last frame's means it wrapped past 1, so one step is taken,
				// wrapping the index from the last string back to 0.
				if(fCurrentRollTime < m_fLastRollTime)
				{					
					if(m_iRollIndex < m_aContents.Length - 1)
					{
						m_iRollIndex++;
					}
					else
					{
						m_iRollIndex = 0;
					}

					m_iTotalRollCount++;
				}
			
				m_fLastRollTime = fCurrentRollTime;

				// The cosine argument runs from 27° to 153° as the phase goes from 0 to 1. This
				// gives an offset from about +0.89 to -0.89 of the height, and 0 at phase 0.5.
				LocalPosition.y = m_v2OriginalLocalPosition.y + Size.y * Mathf.Cos((0.15f + fCurrentRollTime * 0.7f) * 180f * Mathf.Deg2Rad);
			}
			else
			{
				LocalPosition = m_v2OriginalLocalPosition;
			}

			Align();

			// m_aContents must be non-empty and the current index in range, including values set
			// through RollIndex or EndRoll.
			GUI.Label(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_aContents[m_iRollIndex], Style);
		}

		/// <summary>
		/// The target must be a valid index into the contents. Otherwise the index never matches it
		/// and the stop condition is never met.
		/// </summary>
		public void Roll(int iTargetIndex, int iRollCount)
		{
			m_bRolling = true;
			m_fStartTime = Time.time;
			m_iStartIndex = m_iRollIndex;
			m_iTargetIndex = iTargetIndex;
			m_iRollCount = iRollCount;
		}

		#endregion

		#region Properties

		public int RollIndex
		{
			set
			{
				m_bRolling = false;
				m_iRollIndex = value;
			}
		}

		public void EndRoll()
		{
			m_bRolling = false;
			m_iRollIndex = m_iTargetIndex;
		}

		public bool Rolling
		{
			get
			{
				return m_bRolling;
			}
		}

		#endregion

	}
}
