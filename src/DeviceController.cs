/*
 * Sets isTestingDevice by checking whether this device's id appears in a fixed list. On Android
 * the id comes from a native plugin's static GetDeviceID, called with the current Unity activity.
 * On every other platform the fixed default id is compared. The list is filled in Awake, and only
 * by the first instance, which also claims the static instance field. Awake runs before OnEnable,
 * so that instance has its list ready when it checks the id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class DeviceController : MonoBehaviour
{

    /// <summary>
    /// Only the first DeviceController to wake assigns this. Later ones keep an empty list, so they
    /// always report false.
    /// </summary>
    public static DeviceController instance;
    private AndroidJavaClass pluginPermission;
    private AndroidJavaObject activityPermission;

    [HideInInspector]
    public bool isTestingDevice;

    List<string> lstTestingDevice = new List<string>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            TestingDeviceList();
        }
    }

    void OnEnable()
    {
        string deviceid = "1234567890123456789";

        if (Application.platform == RuntimePlatform.Android)
        {
            pluginPermission = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
            AndroidJavaClass unityclassPermission = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activityPermission = unityclassPermission.GetStatic<AndroidJavaObject>("currentActivity");
            // The plugin class and activity references are kept in fields and reused for later
            // enables.
            deviceid = pluginPermission.CallStatic<string>("GetDeviceID", new object[] { activityPermission });
        }
        // The match is exact and case-sensitive against the listed strings.
        if (lstTestingDevice.Contains(deviceid))
        {
            isTestingDevice = true;
        }
        else
        {
            isTestingDevice = false;
        }
    }

    // Add Tester Device id here.
    void TestingDeviceList()
    {
        // Samsung S5 
        lstTestingDevice.Add("c3527da06ab96c7f");

        lstTestingDevice.Add("79846ae92518e8a3");
        lstTestingDevice.Add("1ab7b5471af267a4");

        lstTestingDevice.Add("b02412ed5bf86674");

        lstTestingDevice.Add("dd5a466bd80ad4e2");
        lstTestingDevice.Add("28dc624b987848e9");

        lstTestingDevice.Add("26b7b8f6944b2b77");
        lstTestingDevice.Add("af046e5c93ce1189");
        lstTestingDevice.Add("33638f8e5bf6dcdf");

        lstTestingDevice.Add("204fe0d2f8f5af86");
        lstTestingDevice.Add("88df3c87fb88a63a");
        lstTestingDevice.Add("d33940ac53fbfddc");

        lstTestingDevice.Add("87f0269a2da7e8da");

        lstTestingDevice.Add("238d662ea67a72d3");
        lstTestingDevice.Add("d4948df77572178d");
        lstTestingDevice.Add("26d2d2d9e68ff0e4");

        lstTestingDevice.Add("14a26898c4b32280");

        lstTestingDevice.Add("cd695413b9b47161");

        lstTestingDevice.Add("676285e7d82dddf9");

        lstTestingDevice.Add("2826f188943d0847");

        lstTestingDevice.Add("cef924e38b97fe2b");

        lstTestingDevice.Add("8639a76a1c33de4e");

        lstTestingDevice.Add("7a27434dd4ef899c");
        lstTestingDevice.Add("7b654aef0adafbe");
        lstTestingDevice.Add("546b468deccd19f1");
    }
}
