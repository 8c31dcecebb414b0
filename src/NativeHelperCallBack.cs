using System;
using UnityEngine;

/// <summary>
/// Receives the Android side's answers, which it sends by message to this object's name, and runs
/// the action a screen set for each.
/// </summary>
public class NativeHelperCallBack : MonoSingleton<NativeHelperCallBack>
{
    public Action onWechatLoginAction;

    public Action onVideoCloseAction;

    public Action onVideoErrorAction;

    public void OnWechatLogin(string message)
    {
        onWechatLoginAction?.Invoke();
    }

    public void OnVideoClose(string message)
    {
        onVideoCloseAction?.Invoke();
    }

    public void OnVideoError(string message)
    {
        onVideoErrorAction?.Invoke();
    }
}
