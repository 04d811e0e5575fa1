/*
 * Runs the title menu. Show stops any network connection, displays the Login frame, writes the
 * version text and makes sure a CAFetchNews component on the _MainEntry object exists and is
 * visible; Hide hides both again. The button handlers hide this frame before opening the next
 * screen, and NewGame first checks that a free slot remains. StartGame swaps the menu UI for the
 * battle UI, spawns a level loader with the given config, removes the news component and marks the
 * battle as not PvP.
 */
using System.Runtime.InteropServices;
using STAR;
using STAR.Player;
using UI;
using UnityEngine;

namespace PhoneUIFunctions
{
    public sealed class Login
    {
        /// <summary>
        /// The "__Internal" library name binds this to a native function linked statically into the
        /// app rather than to a separate library.
        /// </summary>
        [DllImport("__Internal")]
        static extern void GetCounty();

        public Login() {}

        /// <summary>
        /// Show this ui
        /// </summary>
        public static void Show()
        {
            Singleton< UIManager >.Instance.CreateUIEffect();
            CANewConnector.Connection.Stop();
            Singleton<UIManager>.Instance.DisplayUI( "Login", true );
            // Concatenates to "Ver: 2.0.516", which SetVersion copies into every version label it
            // finds.
            string temp = "Ver: " + 2 + "." + 0 + "." + 516;
            SetVersion( temp );

            GameObject mainEntryObj = GameObject.Find( "_MainEntry" );
            if( mainEntryObj == null )
                return;
            // The first show adds the component; later shows reuse the existing one and only make
            // it visible again.
            CAFetchNews fetchComp = mainEntryObj.GetComponent<CAFetchNews>();
            if( fetchComp == null )
            {
                // 读取新闻
                mainEntryObj.AddComponent<CAFetchNews>();
            }
            else
            {
                fetchComp.visible = true;
            }
        }

        /// <summary>
        /// Hide this ui
        /// </summary>
        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI( "Login" );

            GameObject mainEntryObj = GameObject.Find( "_MainEntry" );
            if( mainEntryObj == null )
                return;
            CAFetchNews fetchComp = mainEntryObj.GetComponent<CAFetchNews>();
            if( fetchComp != null )
            {
                fetchComp.visible = false;
            }
        }

        public static void Continue( object sender )
        {
            Hide();
            PhoneUIFunctions.Continue.Show( false );
        }
       
        public static void NewGame( object sender )
        {
            // With no free slots left, the player stays on this screen and only sees the message
            // for string 10. Otherwise the menu closes and character creation opens.
            if( PlayerManager.Data.FreeCount == 0 )
            {
                ConfirmWindow.Show();
                ConfirmWindow.SetText( DataCenter.Instance.FindString( 10 ) );
            }
            else
            {
                Hide();
                CreateCharacter.Show();
            }
        }
        
        public static void PvP( object sender )
        {
            MainEntry.instance.SendStatistics( "pvp_click" );
            Hide();
            // Opens the same Continue screen as the Continue handler, but passes true where that
            // handler passes false.
            PhoneUIFunctions.Continue.Show( true );
        }
        
        public static void Setting( object sender )
        {
            Hide();
            PhoneUIFunctions.Setting.Show( false );
        }
        
        public static void Credits( object sender )
        {
            Hide();
            PhoneUIFunctions.Credits.Show();
        }
        
        public static void BeServer( object sender )
        {
        }
        
        public static void BeClient( object sender )
        {
        }
        
        public static void StartGame( string strLevelConfig )
        {
            Singleton<UIManager>.Instance.HideUI( "Login" );
            // The non-battle UIs are cleared and the battle UIs built before the loader object is
            // created.
            Singleton<UIManager>.Instance.ClearNonBattleUIs();
            Singleton<UIManager>.Instance.CreateBattleUIs();
            GameObject obj = new GameObject("_loader_");
            CALevelLoader levelLoader = obj.AddComponent<CALevelLoader>();
			
			levelLoader.LevelConfig = strLevelConfig;
            
            GameObject mainEntryObj = GameObject.Find( "_MainEntry" );
            // Returning here when _MainEntry is missing also skips the IsPvP reset at the end.
            if( mainEntryObj == null )
                return;
            CAFetchNews fetchComp = mainEntryObj.GetComponent<CAFetchNews>();
            if( fetchComp != null )
            {
                // The news component is destroyed rather than hidden as Hide does, so the next
                // Login.Show adds a fresh one.
                MonoBehaviour.Destroy(fetchComp);
            }

			Battle.IsPvP = false;
        }

        public static void SetVersion( string strVersion )
        {
            Frame frameCause = Singleton< UIManager >.Instance.GetFrame( "Login" );
            if( frameCause == null )
                return;

            // The same text goes into up to five labels, Version and Version1 to Version4. Any
            // child that is missing or is not a Label is skipped.
            Label label = frameCause.GetChild( "Version" ) as Label;
            if( label != null )
                label.Text = strVersion;
            label = frameCause.GetChild( "Version1" ) as Label;
            if( label != null )
                label.Text = strVersion;
            label = frameCause.GetChild( "Version2" ) as Label;
            if( label != null )
                label.Text = strVersion;
            label = frameCause.GetChild( "Version3" ) as Label;
            if( label != null )
                label.Text = strVersion;
            label = frameCause.GetChild( "Version4" ) as Label;
            if( label != null )
                label.Text = strVersion;
        }

        public static void GiveEvaluation( object sender )
        {
            GetCounty();
        }
        
        public static void SetCountry( string strCountry )
        {
        }
        
    }
}
