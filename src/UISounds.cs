/*
 * Clip table filled in the inspector, read by UISoundManager from the _UISound object; there is
 * one field per UISoundType except Count, and a field left unassigned makes that sound silent.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
    public AudioClip HoverButtonSound;          //按钮的经过声音
    public AudioClip PressButtonSound;          //按钮的按下声音
    public AudioClip PressButtonDisableSound;   //灰掉的按钮的按下声音
    public AudioClip MoveDownSound;             //下移菜单声音
    public AudioClip MoveUpSound;               //上移菜单声音
    public AudioClip MoveLeftAndRightSound;     //左右选择
    public AudioClip CountDownSound;            //倒计时声音
    public AudioClip BattleStartSound;          //挑战开始声音
    public AudioClip WinSound;                  //挑战成功声音
    public AudioClip LoseSound;                 //挑战失败声音

    public AudioClip UpgradeSound;              //升级成功
}
