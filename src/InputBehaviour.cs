/*
 * Unity component that takes the TouchInputManager singleton at Start and calls its Update once
 * per frame.
 */
using UnityEngine;

using STAR;
using STAR.Input;
using STAR.Net;

public class InputBehaviour : MonoBehaviour
{

    private TouchInputManager m_cTouchInputManager;
	
    void Start()
    {
        m_cTouchInputManager = Singleton<TouchInputManager>.Instance;
    }

    void Update()
    {
        m_cTouchInputManager.Update();
    }
}
