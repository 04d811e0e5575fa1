/*
 * Binds a method to a frame as a parameterless UIEventFunction delegate and calls it. Any
 * exception it throws becomes a log line naming the frame by its dotted parent path.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace UI
{
    public class UIEvent
    {
        private UIEventFunction m_uefUIEventFunction;
        private Frame m_frmInvoker;

        public UIEvent(MethodInfo miMethod, Frame frmInvoker)
        {
            // A null method leaves both fields unset.
            if (miMethod == null)
            {
                return;
            }

            // CreateDelegate binds miMethod with frmInvoker as its target; a method whose
            // signature does not match UIEventFunction makes it throw here, not at Invoke.
            m_uefUIEventFunction = (UIEventFunction)Delegate.CreateDelegate(typeof(UIEventFunction),
                                                                            frmInvoker,
                                                                            miMethod);

            m_frmInvoker = frmInvoker;
        }

        public void Invoke()
        {
            try
            {
                m_uefUIEventFunction();
            }
            catch (Exception e)
            {
                string strErrMsg = m_frmInvoker.Name;

                // Walks up Parent links and prefixes each name: a frame OK under Dialog under Root
                // is logged as Root.Dialog.OK.
                for (Frame frmFrame = m_frmInvoker.Parent; frmFrame != null; frmFrame = frmFrame.Parent)
                {
                    strErrMsg = frmFrame.Name + "." + strErrMsg;
                }

                Debug.Log("Error occured when UI " + strErrMsg + " call " + m_uefUIEventFunction.Method.Name + "!\n" + e.Message);
            }
        }
    }
}
