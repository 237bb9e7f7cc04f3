/*
 * In debug builds, Space flips the active state of each debug canvas gathered by name in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class test : MonoBehaviour
{
  void Awake()
  {
    // GameObject.Find sees only active objects, so a canvas inactive at Awake never joins the list
    // and Space can't toggle it.
    GameObject canavas = GameObject.Find("Canvas-Debug");
    if (canavas != null)
    {
      canvasList.Add(canavas);
    }

    canavas = GameObject.Find("Canvas-test");
    if (canavas != null)
    {
      canvasList.Add(canavas);
    }

    canavas = GameObject.Find("BugReportingPrefab");
    if (canavas != null)
    {
      canvasList.Add(canavas);
    }
  }


  // Use this for initialization
  void Start()
  {

  }

  List<GameObject> canvasList = new List<GameObject>();
  // Update is called once per frame
  void Update()
  {
    if (Debug.isDebugBuild)
    {
      if (Input.GetKeyDown(KeyCode.Space))
      {
        for (int I = 0; I < canvasList.Count; ++I)
        {
          if (canvasList[I].activeSelf)
          {
            canvasList[I].SetActive(false);
          }
          else
          {
            canvasList[I].SetActive(true);
          }
        }
      }
    }    
  }
}
