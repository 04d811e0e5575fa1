/*
 * Turns a count of completed levels into the state of each child LevelButton. Buttons before the
 * count are completed, the button at the count is selected, later buttons are locked, and -1 locks
 * all of them.
 */
using UnityEngine;
using STAR;
using STAR.Sound;

namespace UI
{
	public class LevelButtonGroup : RadioButtonGroup
	{
		private int m_iCompleteLevels = 0;

		#region constructor
		public LevelButtonGroup (string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, int iSelect, string strEffect)
		: base(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect)
		{
		}
		#endregion

		#region property
		public int CompleteLevels
		{
			get { return m_iCompleteLevels; }
			set 
			{
				m_iCompleteLevels = value;
				
				// All three flags are cleared first, so each button ends up with exactly one of
				// completed, locked or selected. Index i counts every child, including children
				// that are not LevelButtons. For example, with a value of 2 and five buttons,
				// buttons 0 and 1 are completed, button 2 is selected, and buttons 3 and 4 are
				// locked.
				for (int i = 0; i < m_frmChildren.Count; ++i)
				{
					if (!(m_frmChildren[i] is LevelButton))
						continue;
					
					(m_frmChildren[i] as LevelButton).Completed=false;
					(m_frmChildren[i] as LevelButton).Locked=false;
					(m_frmChildren[i] as LevelButton).IsSelected=false;
					
					if (m_iCompleteLevels == -1)
					{
						(m_frmChildren[i] as LevelButton).Locked=true;
					}
					else if (i < m_iCompleteLevels)
					{
						(m_frmChildren[i] as LevelButton).Completed=true;
					}
					else if (i > m_iCompleteLevels)
					{
						(m_frmChildren[i] as LevelButton).Locked=true;
					}
					else
					{
						(m_frmChildren[i] as LevelButton).IsSelected=true;
					}
				}
			}
		}
		#endregion
	}
}
