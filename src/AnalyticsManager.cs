/*
 * Gives the game a single scene component for sending custom analytics events. getInstance returns
 * that component, reusing one already in the scene or creating a new one, and trackAnalytics hands
 * each event straight to Unity Analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
  private static AnalyticsManager instance = null;

  /// <summary>
  /// Lazily resolves the singleton. It first looks for an existing component in the loaded scenes
  /// and only builds a new GameObject when none is found. init runs only on that creation path.
  /// </summary>
  public static AnalyticsManager getInstance () {
    if(instance == null) {
      instance = GameObject.FindObjectOfType<AnalyticsManager>();

      if(instance != null) {
        Debug.Log("Found AnalyticsManager: "+instance.gameObject.name);
      }
      if(instance == null) {

        GameObject analyticsManager = new GameObject ();
        analyticsManager.name = "AnalyticsManager";
        instance = analyticsManager.AddComponent<AnalyticsManager>();

        instance.init();
      }
    }
    return instance;
  }

  private void init () {

  }

  private void OnDestroy () {

  }

  /// <summary>
  /// parameters defaults to null, so an event can be sent without any parameter dictionary.
  /// </summary>
  public void trackAnalytics (string name, Dictionary<string, object> parameters = null) {
    Analytics.CustomEvent(name, parameters);
  }
}
