/*
 * Drives the loading screen and the countdown overlay shown before a battle. Show and Hide toggle
 * the Loading frame, and SetProgress pushes a value into its progress bar. ShowCountDown restarts
 * the countdown animation and labels the selected battle's task. HideCountDown closes the overlay,
 * plays the start sound and passes that battle's task name and suggestion to the battle UI. Both
 * countdown methods find the battle through ChooseLevel's map and level indices and stop early
 * when the scene or index is invalid.
 */
using UnityEngine;
using UI;
using STAR;
using System;
using STAR.Player;
using STAR.Net.Packet;

namespace PhoneUIFunctions
{
    public sealed class Loading
    {
        public Loading() 
        {  
        }

        static Frame GetParentFrame()
        {
            Frame frameCause = Singleton<UIManager>.Instance.GetFrame( "Loading" );
            return frameCause;
        }

        /// <summary>
        /// Show this ui
        /// </summary>
        public static void Show()
        {
            // Removes the character creation avatar and clears any hint or suggestion left from an
            // earlier battle before the loading frame appears.
            CreateCharacter.DestroyAvatar();
            Singleton<UIManager>.Instance.DisplayUI( "Loading", true );
            Battle.HideSuggestion(null);
            Battle.HideHint(null);
        }

        /// <summary>
        /// Hide this ui
        /// </summary>
        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI( "Loading" );
        }
        public static void ShowCountDown()
        {
            Singleton<UIManager>.Instance.DisplayUI( "CountDown", true );
            UI.Frame frame = Singleton<UIManager>.Instance.GetFrame( "CountDown" );
            if( frame == null )
                return;

            SequenceAnimation ani = frame.GetChild( "CountdownText" ) as SequenceAnimation;
            if( ani != null )
                ani.ReStart();

            // The task label is filled only when the lookup succeeds. For example, a
            // SelectedLevelIndex of 3 against three battles fails the range check and leaves the
            // label as it was.
            Label text = frame.GetChild( "Task" ) as Label;
            if( text != null )
            {
                STAR.Res.Scene scene = DataCenter.Instance.FindScene(ChooseLevel.ChoosedMapIndex);
                if( scene == null )
                    return;
                
                if( scene.battles == null ||
                    ChooseLevel.SelectedLevelIndex >= scene.battles.Length ||
                    ChooseLevel.SelectedLevelIndex < 0 )
                    return;
                
                text.Text = "目标:" + scene.battles[ChooseLevel.SelectedLevelIndex].taskName;
            }
        }

        public static void HideCountDown(object sender)
        {
            Singleton<UIManager>.Instance.HideUI( "CountDown" );
            // The start sound plays before the battle lookup, so it is heard even when the checks
            // below return early.
            STAR.Sound.UISoundManager.Instance.PlaySound( STAR.Sound.UISoundManager.UISoundType.Start, true );

            STAR.Res.Scene scene = DataCenter.Instance.FindScene(ChooseLevel.ChoosedMapIndex);
            if( scene == null )
                return;
                
            if( scene.battles == null ||
                ChooseLevel.SelectedLevelIndex >= scene.battles.Length ||
                ChooseLevel.SelectedLevelIndex < 0 )
                return;

            // Empty task names and suggestions are skipped, so no blank hint or suggestion is
            // shown.
            if( scene.battles[ChooseLevel.SelectedLevelIndex].taskName != string.Empty )
                Battle.ShowHint( scene.battles[ChooseLevel.SelectedLevelIndex].taskName );
            
            if( scene.battles[ChooseLevel.SelectedLevelIndex].suggestion != string.Empty )
                Battle.ShowSuggestion( scene.battles[ChooseLevel.SelectedLevelIndex].suggestion );
        }

        public static void SetProgress( float fProgress )
        {
            Frame frameCause = GetParentFrame();
            if( frameCause==null )
            {
                return;
            }
            MeasuringBar progress = frameCause.GetChild( "Progress" ) as MeasuringBar;
            if( progress!=null )
            {
                // The value is passed through unchanged; nothing here clamps it.
                progress.Progress = fProgress;
            }
        }
    }
}
