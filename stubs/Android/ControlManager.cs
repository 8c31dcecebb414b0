// Stand-in for the Android side's ControlManager (ad SDKs, WeChat and device info are not rebuilt):
// it prints each call with its arguments. The reward and full-screen videos and the WeChat login
// answer a frame later through a message to NativeHelperCallBack, as UnitySendMessage would.
using System;
using UnityEngine;

namespace com.example.quiz.control
{
    public static class ControlManager
    {
        public static object CallStatic(string methodName, object[] args)
        {
            Console.WriteLine("Android " + methodName + "(" + string.Join(", ", args) + ")");
            switch (methodName)
            {
                case "showRewardVideo":
                case "showFullScreenVideo":
                    Player.SendMessage("NativeHelperCallBack", "OnVideoClose", "");
                    break;
                case "weChatLogin":
                    Player.SendMessage("NativeHelperCallBack", "OnWechatLogin", "");
                    break;
            }
            return null;
        }
    }
}
