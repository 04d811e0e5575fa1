/*
 * Runs the PvP pre-match screen, where both players see each other's name and ready state and the
 * host picks the map. Unless it is returning from the lineup screen, Show resets the shared static
 * state, then lays out the master on the left and the client on the right. Confirm toggles the
 * local ready flag and sends it, the map buttons step the map index on the master and send it, and
 * SetOtherPlayerStatus records the remote ready state. Update sends the local name once the
 * connection is ready and starts the match when both sides are ready, guarded so it starts only
 * once.
 */
using UnityEngine;
using UI;
using STAR;
using STAR.Battle;
using STAR.Player;
using STAR.Net.Packet;

namespace PhoneUIFunctions
{
    public sealed class PvPPrepare
    {
        /// <summary>
        /// Count only marks the number of states; the status setters show no text for it.
        /// </summary>
        public enum PlayerStatus
        {
            Unconnect = 0,
            Connect,
            NotReady,
            Ready,
            Count
        }

        public PvPPrepare() { }

        /// <summary>
        /// Static state for one prepare session, reset by Show: whether the name was sent, the
        /// remote status, the local ready flag, the chosen PvP battle index and whether the match
        /// has started.
        /// </summary>
        static bool m_bHaveSentName = false;
		static PlayerStatus		m_eOtherStatus;
		static bool				m_bReady;
		static int				m_iMapIndex;

        static bool m_bStart = false;

        public static void Show(bool bFromLineup=false)
        {
            Singleton<UIManager>.Instance.DisplayUI( "PvPPrepare", true );

            // Coming back from the lineup screen keeps the ready flags, the map and the labels as
            // they were.
            if (bFromLineup)
            {
                return;
            }

            m_bStart = false;
			
			m_bHaveSentName = false;
			m_eOtherStatus = PlayerStatus.Unconnect;
			m_bReady = false;
			
			SetMap( 0 );
			
			Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}
			
			// The map index restarts at 0, so the previous button starts disabled. The next button
			// is disabled for the client, and for the master it is enabled only when more than one
			// PvP battle exists.
			Frame previousMap = parentFrame.GetChild( "PreviousMap" );
			if( previousMap != null )
			{
				previousMap.Disabled = true;
			}

            if (PvP.Mode == STAR.Net.ModeType.CLIENT)
            {
                previousMap = parentFrame.GetChild("NextMap");
                if (previousMap != null)
                {
                    previousMap.Disabled = true;
                }
            }
            else
            {
                if (DataCenter.Instance.PVPBattleCount > 1)
                {
                    previousMap = parentFrame.GetChild("NextMap");
                    if (previousMap != null)
                    {
                        previousMap.Disabled = false;
                    }
                }
            }

			Label mapName = parentFrame.GetChild( "MapName" ) as Label;
			if( mapName != null )
			{
				mapName.Text = DataCenter.Instance.FindPVPBattle( m_iMapIndex ).config;
			}

			// The master is shown on the left and the client on the right. Each starts as
			// NotReady, with the other side shown as None and unconnected. SetRightPlayerName also
			// sends the current map index.
			if( PvP.Mode == STAR.Net.ModeType.MASTER )
			{
				SetLeftPlayerName( PlayerManager.Data.pvpInfo.name );
				SetLeftPlayerStatus( PlayerStatus.NotReady );
				SetRightPlayerName( "None" );
				SetRightPlayerStatus( PlayerStatus.Unconnect );
			}
			else
			{
				SetRightPlayerName( PlayerManager.Data.pvpInfo.name );
				SetRightPlayerStatus( PlayerStatus.NotReady );
				SetLeftPlayerName( "None" );
				SetLeftPlayerStatus( PlayerStatus.Unconnect );
			}
			
			SetReadyButtonStatus( true );
			SetLineupButtonStatus( true );
        }
        
        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI( "PvPPrepare" );
        }
        
        public static void Confirm( object sender )
        {
            // Ignored until the connection is ready, and ignored again once the match has started.
            if (CANewConnector.Connection.NetworkReady&&!m_bStart)
            {
                m_bReady = !m_bReady;
                if (PvP.Mode == STAR.Net.ModeType.MASTER)
                {
                    // Turning ready on disables both the ready and lineup buttons. Turning it off
                    // only updates the status label.
                    if (m_bReady)
                    {
                        SetLeftPlayerStatus(PlayerStatus.Ready);
                        SetReadyButtonStatus(false);
                        SetLineupButtonStatus(false);
                    }
                    else
                    {
                        SetLeftPlayerStatus(PlayerStatus.NotReady);
                    }
                }
                else
                {
                    if (m_bReady)
                    {
                        SetRightPlayerStatus(PlayerStatus.Ready);
                        SetReadyButtonStatus(false);
                        SetLineupButtonStatus(false);
                    }
                    else
                    {
                        SetRightPlayerStatus(PlayerStatus.NotReady);
                    }
                }

                // The new ready state is sent on every toggle.
                CANewConnector.Connection.Send(new PvPPrepareReady(m_bReady));
            }
        }
        
        public static void Close( object sender )
        {
            Hide();
            PvP.Show();
        }
        
        public static void PreviousMap( object sender )
        {
			if( PvP.Mode != STAR.Net.ModeType.MASTER )
			{
				return;
			}
			
			// Only the master may change maps, and at the first map nothing happens and nothing is
			// sent. With three battles, for example, stepping from 1 to 0 re-enables NextMap,
			// shows map 0 and then disables this button.
			if( m_iMapIndex <= 0 )
			{
				return;
			}
			
			if( DataCenter.Instance.PVPBattleCount > 1 )
			{
				--m_iMapIndex;
				
				Frame parentFrame = GetParentFrame();
				if( parentFrame == null )
				{
					return;
				}
				
				Frame nextMap = parentFrame.GetChild( "NextMap" );
				if( nextMap != null )
				{
					nextMap.Disabled = false;
				}
				
				Label mapName = parentFrame.GetChild( "MapName" ) as Label;
				if( mapName != null )
				{
					mapName.Text = DataCenter.Instance.FindPVPBattle( m_iMapIndex ).config;
				}
				
				SetMap( m_iMapIndex );
			}
			
			if( m_iMapIndex <= 0 )
			{
				( sender as Frame ).Disabled = true;
			}

            // The new index is sent to the other side after the local screen has been updated.
            CANewConnector.Send(new PvPPrepareMap(m_iMapIndex));
        }
        
        public static void NextMap( object sender )
        {
			if( PvP.Mode != STAR.Net.ModeType.MASTER )
			{
				return;
			}
			
			// At the last index, PVPBattleCount - 1, the call returns without sending. With three
			// battles, stepping from 1 to 2 re-enables PreviousMap and then disables this button.
			if( m_iMapIndex >= DataCenter.Instance.PVPBattleCount - 1 )
			{
				return;
			}
			
			if( DataCenter.Instance.PVPBattleCount > 1 )
			{
				++m_iMapIndex;
				
				Frame parentFrame = GetParentFrame();
				if( parentFrame == null )
				{
					return;
				}
				
				Frame previousMap = parentFrame.GetChild( "PreviousMap" );
				if( previousMap != null )
				{
					previousMap.Disabled = false;
				}
				
				Label mapName = parentFrame.GetChild( "MapName" ) as Label;
				if( mapName != null )
				{
					mapName.Text = DataCenter.Instance.FindPVPBattle( m_iMapIndex ).config;
				}
				
				SetMap( m_iMapIndex );
			}
			
			if( m_iMapIndex >= DataCenter.Instance.PVPBattleCount - 1 )
			{
				( sender as Frame ).Disabled = true;
			}
            
            CANewConnector.Send(new PvPPrepareMap(m_iMapIndex));
        }
        
        public static void Lineup( object sender )
        {
			// The lineup cannot be changed once the player is ready.
			if( m_bReady )
			{
				return;
			}

            Hide();
			PhoneUIFunctions.Lineup.Show( true );
        }
        
        public static void ChooseColor( object sender )
        {
        }
        
        public static void Update()
        {
            if (CANewConnector.Connection.NetworkReady)
            {
                // The name is sent once per Show, on the first call after the connection becomes
                // ready.
                if (!m_bHaveSentName)
                {
                    CANewConnector.Connection.Send(new PvPPrepareName(PlayerManager.Data.pvpInfo.name));
                    m_bHaveSentName = true;
                }

                // The match starts when both sides are ready. m_bStart then keeps later calls from
                // starting it twice and stops Confirm from toggling ready.
                if (!m_bStart && m_eOtherStatus == PlayerStatus.Ready && m_bReady)
                {
                    StartPvP(m_iMapIndex);
                    Hide();
                    m_bStart = true;
                }
            }
        }
        
        static Frame GetParentFrame()
        {
            Frame frameCause = Singleton<UIManager>.Instance.GetFrame( "PvPPrepare" );
            if( frameCause == null )
            {
                return null;
            }
            Frame frame=frameCause.GetChild( "Widgets" );
            return frame;
        }
   
		public static void SetLeftPlayerName( string strName )
		{
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}

            Label leftPlayerName = parentFrame.GetChild( "PlayerName" ) as Label;
            if( leftPlayerName != null )
            {
                leftPlayerName.Text = strName;
            }
		}
		
		public static void SetLeftPlayerStatus( PlayerStatus eStatus )
		{
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}
			
            Label leftPlayerStatus = parentFrame.GetChild( "PlayerStatus" ) as Label;
			if( leftPlayerStatus != null )
			{
				// Status texts come from string ids 14 to 17. Other values, such as Count, leave
				// the label unchanged.
				switch( eStatus )
				{
					case PlayerStatus.Connect:
						leftPlayerStatus.Text = DataCenter.Instance.FindString( 14 );
						break;

					case PlayerStatus.Unconnect:
						leftPlayerStatus.Text = DataCenter.Instance.FindString( 15 );
						break;

					case PlayerStatus.Ready:
						leftPlayerStatus.Text = DataCenter.Instance.FindString( 16 );
						break;

					case PlayerStatus.NotReady:
						leftPlayerStatus.Text = DataCenter.Instance.FindString( 17 );
						break;

					default :
						break;
				}
			}
		}
		
		public static void SetRightPlayerName( string strName )
		{
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}

            Label rightPlayerName = parentFrame.GetChild( "OtherPlayerName" ) as Label;
            if( rightPlayerName != null )
            {
                rightPlayerName.Text = strName;
            }

            // Each name update on the right side also sends the current map index.
            CANewConnector.Send(new PvPPrepareMap(m_iMapIndex));
		}
		
		public static void SetRightPlayerStatus( PlayerStatus eStatus )
		{
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}
			
            Label rightPlayerStatus = parentFrame.GetChild( "OtherPlayerStatus" ) as Label;
			if( rightPlayerStatus != null )
			{
				switch( eStatus )
				{
					case PlayerStatus.Connect:
						rightPlayerStatus.Text = DataCenter.Instance.FindString( 14 );
						break;

					case PlayerStatus.Unconnect:
						// The right side uses string 18 for Unconnect, where the left side uses
						// 15.
						rightPlayerStatus.Text = DataCenter.Instance.FindString( 18 );
						break;

					case PlayerStatus.Ready:
						rightPlayerStatus.Text = DataCenter.Instance.FindString( 16 );
						break;

					case PlayerStatus.NotReady:
						rightPlayerStatus.Text = DataCenter.Instance.FindString( 17 );
						break;

					default :
						break;
				}
			}
		}
		
		public static void SetOtherPlayerStatus( PlayerStatus eStatus )
		{
			// Only stores the remote state; Update reads it to decide when to start.
			m_eOtherStatus = eStatus;
		}
        
        public static void SetReadyButtonStatus( bool bEnable )
        {
            // Looks up Confirm on the top PvPPrepare frame, not its Widgets child. The hover
            // picture is hidden right away and shows on hover only while the button is enabled.
            Frame frame = Singleton<UIManager>.Instance.GetFrame( "PvPPrepare" );
            if( frame == null )
            {
                return;
            }
            Frame button = frame.GetChild( "Confirm" );
            if( button == null )
            {
                return;
            }
            Label hoverPic = button.GetChild( "HoverPic" ) as Label;
            if( hoverPic != null )
            {
                hoverPic.IsDisplayWhenMouseOver = bEnable;
                hoverPic.Visible = false;
            }
            Button label = button.GetChild( "Button" ) as Button;
            if( label != null )
            {
                label.Disabled = !bEnable;
            }
        }
        
        public static void SetLineupButtonStatus( bool bEnable )
        {
            // Same layout as the ready button, applied to the Lineup child.
            Frame frame = Singleton<UIManager>.Instance.GetFrame( "PvPPrepare" );
            if( frame == null )
            {
                return;
            }
            Frame button = frame.GetChild( "Lineup" );
            if( button == null )
            {
                return;
            }
            Label hoverPic = button.GetChild( "HoverPic" ) as Label;
            if( hoverPic != null )
            {
                hoverPic.IsDisplayWhenMouseOver = bEnable;
                hoverPic.Visible = false;
            }
            Button label = button.GetChild( "Button" ) as Button;
            if( label != null )
            {
                label.Disabled = !bEnable;
            }
        }
		
		public static void SetMap( int iIndex )
		{
			// The index is stored even when the frame is missing, so later map sends and StartPvP
			// still use it.
			m_iMapIndex = iIndex;

            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}
			
			Label mapPic = parentFrame.GetChild( "MapPic" ) as Label;
			if( mapPic != null )
			{
				// Loads the battle's picture as a Texture2D from Resources; a missing asset leaves
				// the background null.
				mapPic.Style.normal.background = Resources.Load( DataCenter.Instance.FindPVPBattle( m_iMapIndex ).picture, typeof( Texture2D ) ) as Texture2D;
			}
			
			Label mapName = parentFrame.GetChild( "MapName" ) as Label;
			if( mapName != null )
			{
				mapName.Text = DataCenter.Instance.FindPVPBattle( m_iMapIndex ).config;
			}
		}
        
        public static void StartPvP( int iIndex )
        {
            // Creates a loader object for the chosen battle's config with SinglePlay off, and
            // marks the battle as PvP; Login.StartGame clears that flag.
            GameObject gob=new GameObject("_loader_");
            CALevelLoader loader= gob.AddComponent<CALevelLoader>();
            loader.LevelConfig = DataCenter.Instance.FindPVPBattle( iIndex ).config;
            loader.SinglePlay = false;

			Battle.IsPvP = true;
        }
    }
}
