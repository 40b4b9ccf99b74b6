// Builds the Unity scene "MassPackSample": the MassPack layer's sample, a button per public method of MassPackTest and MassWebViewExample.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CubeTubePlayer
{
    public static partial class Scenes
    {
        static void MassPackSampleScene()
        {
            // One canvas holds both sample components, and their buttons share a single grid.
            RectTransform canvas = MakeCanvas("Canvas", null);
            Build.Go("EventSystem").AddComponent<EventSystem>();
            MassPackTest test = canvas.gameObject.AddComponent<MassPackTest>();
            // The profile photo sits at (270, -580), at the bottom right of the canvas.
            test.userProfilePhoto_ = Ui("UserProfilePhoto", canvas, 120, 120, 270, -580).gameObject.AddComponent<Image>();
            // The inspector's arguments for the methods that take one.
            var calls = new Dictionary<string, UnityAction>
            {
                ["IAPBuyProduct"] = () => test.IAPBuyProduct("Ad Free"),
                ["MopubShowInterstitialAd"] = () => test.MopubShowInterstitialAd("Summary"),
                ["MopubShowInterstitialAdWithDelay"] = () => test.MopubShowInterstitialAdWithDelay("Summary"),
                ["FacebookSendScore"] = () => test.FacebookSendScore(40),
                ["SendLocalNotificationWithId"] = () => test.SendLocalNotificationWithId(1),
                ["CancelLocalNotificationWithId"] = () => test.CancelLocalNotificationWithId(1),
                ["StartMovie"] = () => test.StartMovie("intro.mp4"),
                ["StartMovieTapToSkip"] = () => test.StartMovieTapToSkip("intro.mp4"),
            };
            // The index carries on across both components, so the second one's buttons continue
            // the grid.
            int i = 0;
            foreach (MonoBehaviour b in new MonoBehaviour[] { test, canvas.gameObject.AddComponent<MassWebViewExample>() })
                foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Methods listed in the dictionary run with its fixed argument. Any other
                    // method is bound as a parameterless UnityAction; CreateDelegate throws
                    // ArgumentException if its signature does not fit.
                    UnityAction call = calls.TryGetValue(m.Name, out UnityAction c) ? c : (UnityAction)m.CreateDelegate(typeof(UnityAction), b);
                    // The grid has four columns at x -270, -90, 90 and 270, with rows 110 apart
                    // from y 560 down. For example, i = 5 is column 1, row 1, at (-90, 450).
                    Btn(m.Name, canvas, m.Name, call, -270 + 180 * (i % 4), 560 - 110 * (i / 4), 170);
                    i++;
                }
        }
    }
}
