using System.Runtime.InteropServices;
using UnityEngine;

public class MassPackAppleWatch : MonoBehaviour
{
#if UNITY_IPHONE && !UNITY_EDITOR
    [DllImport ("__Internal")]
    private static extern void MassPackAppleWatch_WriteString(string groupName, string key, string data);

    [DllImport ("__Internal")]
    private static extern string MassPackAppleWatch_ReadString(string groupName, string key);
    #endif

    public static void SaveSharedDataAsString(string _groupName, string _dataName, string _data) {
#if UNITY_IPHONE && !UNITY_EDITOR
        MassPackAppleWatch_WriteString(_groupName, _dataName, _data);
        #endif
    }

    public static string LoadSharedDataAsString(string _groupName, string _dataName) {
#if UNITY_IPHONE && !UNITY_EDITOR
        return MassPackAppleWatch_ReadString(_groupName, _dataName);
        #else
        return null; 
        #endif
    }
}
