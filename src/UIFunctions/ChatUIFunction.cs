/*
 * Handles a chat panel built from sibling frames. SwitchChatArea toggles the ChatArea sibling of
 * the clicked button. It then moves the Channel and SwitchChatArea siblings to sit just above
 * either the chat area or the input field. SendChat passes the ChatInput text on to
 * LobbyUIFunction.AddChatString, and ChooseChannel only logs the selected index.
 */
using UnityEngine;
using STAR;
using UI;

namespace UIFunctions
{
    public sealed class ChatUIFunction
    {
        public static void ChooseChannel(object sender)
        {
            ButtonGroup btnGroup = sender as ButtonGroup;

            Debug.Log("Choose Channel " + btnGroup.SelectedIndex);
        }

        public static void SwitchChatArea(object sender)
        {
            Debug.Log("Switch ChatArea ");
            Button btn = sender as Button;
            // All lookups go through the clicked button's parent, so the handler serves any panel
            // whose children carry these names.
            Frame frmParentFrame = btn.Parent;
            
            if (frmParentFrame == null)
            {
                return;
            }
            
            Frame frmChatArea = frmParentFrame.GetChild("ChatArea");
            
            if (frmChatArea == null)
            {
                return;
            }
            
            // Visibility flips before the repositioning below, which reads the new state.
            frmChatArea.Visible = !frmChatArea.Visible;
            
            TextField txtChatInput = frmParentFrame.GetChild("ChatInput") as TextField;
            
            // Without a ChatInput child, visibility still toggles but nothing is moved.
            if(txtChatInput == null)
            {
                return;
            }
            
            Frame frmChannel = frmParentFrame.GetChild("Channel");
            
            if (frmChannel != null)
            {
                if (frmChatArea.Visible)
                {
                    // Puts the frame's bottom edge on the chat area's top edge: with the area at y
                    // 200 and a Channel 30 high, Channel moves to y 170. Only y changes.
                    frmChannel.LocalPosition = new Vector2(frmChannel.LocalPosition.x, frmChatArea.LocalPosition.y - frmChannel.Size.y);
                }
                else
                {
                    // With the area hidden, the frame rests on the input field instead.
                    frmChannel.LocalPosition = new Vector2(frmChannel.LocalPosition.x, txtChatInput.LocalPosition.y - frmChannel.Size.y);
                }
            }
            
            Frame frmSwitchChatArea = frmParentFrame.GetChild("SwitchChatArea");
            
            if (frmSwitchChatArea != null)
            {
                if (frmChatArea.Visible)
                {
                    frmSwitchChatArea.LocalPosition = new Vector2(frmSwitchChatArea.LocalPosition.x, frmChatArea.LocalPosition.y - frmSwitchChatArea.Size.y);
                }
                else
                {
                    frmSwitchChatArea.LocalPosition = new Vector2(frmSwitchChatArea.LocalPosition.x, txtChatInput.LocalPosition.y - frmSwitchChatArea.Size.y);
                }
            }
        }
        
        public static void SendChat(object sender)
        {
            Debug.Log("Send Chat ");
            Button btn = sender as Button;
            Frame frmParentFrame = btn.Parent;
            
            if (frmParentFrame == null)
            {
                return;
            }
            
            TextField txtChatInput = frmParentFrame.GetChild("ChatInput") as TextField;
            
            if(txtChatInput == null)
            {
                return;
            }
            
            // The text is routed to LobbyUIFunction.AddChatString instead of being written into a
            // ChatArea here.
            LobbyUIFunction.AddChatString(txtChatInput.Text);
        }
    }
}
