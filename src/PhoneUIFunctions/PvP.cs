/*
 * Runs the PvP lobby, where the player picks a network layer, sets a name and either hosts or
 * joins a match. Show resets the frame, writes the saved name, reflects local network reachability
 * and starts the connector as a client on the chosen layer; ChooseMode restarts it whenever the
 * layer changes. Update copies the connector's remote host list into up to ten player slots, and
 * ChoosePlayer records which slot is selected. CreatePvP and JoinPvP ask for a name only if none
 * is saved, then either switch the connector to master or connect to the selected host, and open
 * PvPPrepare. ExitPvP asks for confirmation and then tears down the lobby, the battle and the
 * connection.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using STAR;
using System;
using STAR.Battle;
using STAR.Player;
using STAR.Net.Packet;

namespace PhoneUIFunctions
{
    public sealed class PvP
    {
		/// <summary>
		/// Bounds both the player slots Player1 to Player10 and the name length that Check accepts.
		/// </summary>
		const int m_iMaxOtherPlayerCount = 10;
		
        public PvP() { }

        /// <summary>
        /// Static state shared across calls: the chosen layer, the host list last read by Update,
        /// and the slot index set by ChoosePlayer that ConfirmJoinPvP reads.
        /// </summary>
        static STAR.Net.LayerType m_ltLayerType;
		static List<STAR.Net.ActiveHost> m_lRemoteList;
		static int m_iSelectedPlayerIndex;
        /// <summary>
        /// PvPPrepare reads this to decide which side of its screen the local player occupies and
        /// whether map selection is allowed.
        /// </summary>
        public static STAR.Net.ModeType Mode = STAR.Net.ModeType.CLIENT;

        public static void Show()
        {
            Singleton<UIManager>.Instance.DisplayUI( "PvP", true );
			
			HideAllOtherPlayers();
			
			// Reset selects the first mode entry and runs ChooseMode, so the connector has already
			// been initialized once before the call below.
			Reset();
			
			SetPlayer( PlayerManager.Data.pvpInfo.name, 0, 0, 0 );
			SetWifiStatus();

            CANewConnector.Initialize(STAR.Net.ModeType.CLIENT, m_ltLayerType);
            Mode = STAR.Net.ModeType.CLIENT;
        }
        
        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI( "PvP" );
        }
     
        public static void Confirm( object sender )
        {
            Hide();
            PvPPrepare.Show();
        }
        
        public static void Close( object sender )
        {
            Hide();
            Login.Show();
        }
        
        public static void ChooseMode( object sender)
        {
            RadioButtonGroup group=sender as RadioButtonGroup;
            if(group==null)
            {
                return;
            }
            
            // Index 0 selects WIFI and index 1 BLUETOOTH. Any other index returns without
            // reinitializing the connector.
            switch( group.SelectedIndex )
            {
                case 0:
                    m_ltLayerType = STAR.Net.LayerType.WIFI;
                    break;

                case 1:
                    m_ltLayerType = STAR.Net.LayerType.BLUETOOTH;
                    break;

                default :
                    return;
            }

            CANewConnector.Initialize(STAR.Net.ModeType.CLIENT, m_ltLayerType);
            Mode = STAR.Net.ModeType.CLIENT;
        }
        
        public static void Update()
        {
			m_lRemoteList = CANewConnector.Connection.RemoteList;

			if( m_lRemoteList == null )
			{
				return; 
			}

			// An empty list hides every slot. Otherwise the loop fills one slot per host, and each
			// SetOtherPlayer call hides the slots after it. With three hosts, for example, Player1
			// to Player3 are shown and Player4 to Player10 are hidden.
			if( m_lRemoteList.Count == 0 )
			{
				HideAllOtherPlayers();
			}

			for( int i = 0; i < m_lRemoteList.Count; ++i )
			{
				// Level and win, loss and draw counts are passed as zero here.
				SetOtherPlayer( i, m_lRemoteList[i], 0, 0, 0, 0 );
			}

            if (m_lRemoteList.Count > 0)
            {
                Frame parentFrame = GetParentFrame();
                parentFrame = parentFrame.GetChild("PlayerList");
                if (parentFrame != null && parentFrame is ScrollView)
                {
                    ScrollView scrollView = parentFrame as ScrollView;
                    // Once hosts appear, a list with no selection gets its first row selected.
                    if (scrollView.SelectedIndex < 0)
                    {
                        scrollView.SelectedIndex = 0;
                    }
                }
            }
        }
        
        public static void CreatePvP( object sender )
        {
            // Without local area network reachability, a message is shown and the confirm window's
            // callback is cleared.
            if( !IsWifiEnable() )
            {
                ConfirmWindow.Show();
                ConfirmWindow.SetText( DataCenter.Instance.FindString(12) );
                ConfirmWindow.action = null;
                ConfirmWindow.agument = 0;
			}
			else if( PlayerManager.Data.pvpInfo.name != string.Empty )
			{
				// A saved name skips the input prompt. Otherwise ConfirmCreatePvP runs as the
				// InputWindow callback with the entered text.
				ConfirmCreatePvP( PlayerManager.Data.pvpInfo.name );
			}
            else
            {
                InputWindow.Show();
                InputWindow.action = new System.Action<string>( ConfirmCreatePvP );
            }
        }
        
        public static void ConfirmCreatePvP( string strName )
        {
            // The name is saved first; then the connector is reinitialized as master on the
            // current layer and the prepare screen opens.
            SetName( strName );

            CANewConnector.Initialize(STAR.Net.ModeType.MASTER, m_ltLayerType);
            Mode = STAR.Net.ModeType.MASTER;
            
            Hide();
            PvPPrepare.Show();
        }
        
        public static void JoinPvP( object sender )
        {
			if( PlayerManager.Data.pvpInfo.name != string.Empty )
			{
				ConfirmJoinPvP( PlayerManager.Data.pvpInfo.name );
			}
            else
            {
                InputWindow.Show();
                InputWindow.action = new System.Action<string>( ConfirmJoinPvP );
            }
        }
        
        public static void ConfirmJoinPvP( string strName )
        { 
            // The name is saved even when the checks below return without joining.
            SetName( strName );

			if( m_iSelectedPlayerIndex < 0 )
			{
				return;
			}
			
			// The index comes from ChoosePlayer and must fall inside the host list last read by
			// Update.
			if( m_lRemoteList == null || m_iSelectedPlayerIndex >= m_lRemoteList.Count )
			{
				return;
			}

			CANewConnector.Connection.Connect( m_lRemoteList[m_iSelectedPlayerIndex].Address );

            Hide();
            PvPPrepare.Show();
        }
        
        public static void Check( object sender )
        {
            TextField text = sender as TextField;
            if( text != null )
            {
                text.Text = Regex.Replace( text.Text, @"\W", string.Empty );
                text.Text = Regex.Replace( text.Text, @"^[\u4e00-\u9fa5]+$", string.Empty);
                if( text.Text.Length > m_iMaxOtherPlayerCount )
                {
                    text.Text = text.Text.Substring( 0, m_iMaxOtherPlayerCount );
                }
                SetName( text.Text );
            }
        }
        
        public static void EnableWifi( object sender )
        {

        }
        
        public static bool IsWifiEnable()
        {
            // Only a local area network connection counts. Unity reports Wi-Fi or cable this way,
            // so mobile data alone yields false.
            if( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork )
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        public static void SetWifiStatus()
        {
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}
			
            Button wifiStatus = parentFrame.GetChild( "WifiStatus" ) as Button;
            if( wifiStatus == null )
            {
                return;
            }

            // The status button's disabled state mirrors IsWifiEnable.
            if( IsWifiEnable() )
            {
                wifiStatus.Disabled = false;
            }
            else
            {
                wifiStatus.Disabled = true;
            }
        }
        
        public static void SetName( string strName )
        {
            // Each call persists the name to player data and echoes it into the SelfName field.
            PlayerManager.Data.pvpInfo.name = strName;
            PlayerManager.Save();

            SetPlayer( strName, 0, 0, 0 );
        }
        
        public static void ChoosePlayer( object sender )
        {
            RadioButtonGroup group=sender as RadioButtonGroup;
            if(group==null)
            {
                return;
            }
            // ConfirmJoinPvP rejects a stored index that is negative or past the end of the host
            // list.
            m_iSelectedPlayerIndex = group.SelectedIndex;
        }
        
        public static void ScrollViewUp( object sender )
        {
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}
			
            ScrollView scrollView = parentFrame.GetChild( "PlayerList" ) as ScrollView;
			if( scrollView == null )
			{
				return;
			}
            
        }
        
        public static void ScrollViewDown( object sender )
        {
            
        }
        
        static Frame GetParentFrame()
        {
            Frame frameCause = Singleton<UIManager>.Instance.GetFrame( "PvP" );
            if( frameCause == null )
            {
                return null;
            }
            // Every lobby lookup goes through the Widgets child of the PvP frame. The result is
            // null when the PvP frame is not found.
            Frame frame=frameCause.GetChild( "Widgets" );
            return frame;
        }
        
		static void Reset()
		{
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}
			
			RadioButtonGroup chooseMode = parentFrame.GetChild( "Mode" ) as RadioButtonGroup;
			if( chooseMode != null )
			{
				// Forcing the first mode entry makes ChooseMode pick WIFI and initialize the
				// connector as a client.
				chooseMode.SelectedIndex = 0;
				ChooseMode( chooseMode );
			}

			parentFrame = parentFrame.GetChild( "PlayerList" );
			if( parentFrame == null )
			{
				return;
			}

			parentFrame = parentFrame.GetChild( "PlayerEntry" );
			if( parentFrame == null )
			{
				return;
			}

			RadioButtonGroup playerGroup = parentFrame.GetChild( "Players" ) as RadioButtonGroup;
			if( playerGroup != null )
			{
                playerGroup.SelectedIndex = 0;
			}
		}
		
		public static void SetPlayer( string strName, int iWin, int iLose, int iDraw )
		{
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}

            TextField searchName = parentFrame.GetChild( "SelfName" ) as TextField;
            if( searchName != null )
            {
                searchName.Text = strName;
            }
		}
		
		public static void SetOtherPlayer( int iIndex, STAR.Net.ActiveHost hostInfo, int iLevel, int iWin, int iLose, int iDraw )
		{
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}

			parentFrame = parentFrame.GetChild( "PlayerList" );
			if( parentFrame == null )
			{
				return;
			}

			// Slot names are one-based, so index 0 fills Player1.
			Frame playerFrame = parentFrame.GetChild( "Player" + ( iIndex + 1 ) );
			if( playerFrame == null )
			{
				return;
			}

			playerFrame.Visible = true;	

			Label text = playerFrame.GetChild( "Name" ) as Label;
			if( text != null )
			{
				text.Text = hostInfo.ExprName;
			}

			text = playerFrame.GetChild( "Level" ) as Label;
			if( text != null )
			{
				text.Text = iLevel.ToString();
			}

			text = playerFrame.GetChild( "Win" ) as Label;
			if( text != null )
			{
				text.Text = iWin.ToString();
			}

			text = playerFrame.GetChild( "Lose" ) as Label;
			if( text != null )
			{
				text.Text = iLose.ToString();
			}

			text = playerFrame.GetChild( "Draw" ) as Label;
			if( text != null )
			{
				text.Text = iDraw.ToString();
			}

			// Hides every slot after this one, so the last call of a fill pass decides how many
			// slots stay visible.
			for( int i = iIndex + 1; i < m_iMaxOtherPlayerCount; ++i )
			{
				playerFrame = parentFrame.GetChild( "Player" + ( i + 1 ) );
				if( playerFrame != null )
				{
					playerFrame.Visible = false;	
				}
			}
		}
		
		public static void HideAllOtherPlayers()
		{
            Frame parentFrame = GetParentFrame();
			if( parentFrame == null )
			{
				return;
			}

			parentFrame = parentFrame.GetChild( "PlayerList" );
			if( parentFrame == null )
			{
				return;
			}
			
			for( int i = 0; i < m_iMaxOtherPlayerCount; ++i )
			{
				Frame playerFrame = parentFrame.GetChild( "Player" + ( i + 1 ) );
				if( playerFrame != null )
				{
					playerFrame.Visible = false;	
				}
			}
		}
		
		public static void ExitPvP()
		{
			ConfirmWindow.Show();
			ConfirmWindow.SetText( DataCenter.Instance.FindString( 11 ) );
			// The confirm window gets ConfirmExitPvP as its callback with argument 0, which the
			// handler ignores.
			ConfirmWindow.action = new Action<int>( ConfirmExitPvP );
			ConfirmWindow.agument = 0;
		}
		
		public static void ConfirmExitPvP( int iIndex )
		{
            // Hides the lobby and battle UI, destroys the current scene object, rebuilds the
            // non-battle UI with Login.Show as its argument, and only then shuts the connector
            // down.
            Hide();
            Battle.Hide();
			GameObject.Destroy( scSceneProgram.CurrentScene );
			Singleton<UIManager>.Instance.CreateNonbattleUI( Login.Show );
			CANewConnector.Shutdown();
		}
		
    }
}
