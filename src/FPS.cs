using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Rendering;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

     [RequireComponent(typeof(Text))]
     public class FPS : MonoBehaviour
     {

          private float fps = 60;
          Text text;
          
          // fps dips
          public Transform _warningGrid;                               /// <summary> FPS Warning Flag Grid transform. </summary>
          public GameObject WarningFlagPrefab;                         /// <summary> FPS Warning Flag prefab. </summary>
          public  Color mediumFPSColor;                               /// <summary> Color of medium FPS warning. </summary>
          public  Color lowFPSColor;                                  /// <summary> Color of low FPS warning. </summary>
          public  Color criticalFPSColor;                             /// <summary> Color of critical FPS warning. </summary>
          /// <summary>
          /// Must stay within 0..maxFlags, the range of flagPool indices.
          /// </summary>
          public  int poolIndex;                                      /// <summary> Index of pool in which FPS Warning Flags are created. </summary>
          private float mediumWarningThreshold = 30f;                  /// <summary> Threshold of medium FPS warning. </summary>
          private float lowWarningThreshold    = 20f;                  /// <summary> Threshold of low FPS warning. </summary>
          private float criticalWarningThreshold = 10f;                /// <summary> Threshold of critical FPS warning. </summary>
          public List<GameObject> flagPool = new List<GameObject>();  /// <summary> List of FPS warning flags, linked with FPS Warning Grid. </summary>
          private int maxFlags = 30;                                  /// <summary> Amount of flags. </summary>
          void Awake()
          {
               text = GetComponent<Text>();
          }

          private void Start()
          {
               if (Settings.parameters.demoMode)
               {
                    gameObject.SetActive(false);
               }               
               // Start still finishes after this call, so the pool is built while the counter is
               // hidden.
               gameObject.SetActive(false);
               // The inclusive bound creates maxFlags + 1 flags (31), indices 0 to maxFlags. The
               // wrap in CreateWarningFlag relies on this count.
               for(int i = 0; i <= maxFlags; i++)
               {
                    GameObject flag = Instantiate(WarningFlagPrefab);
                    flag.transform.SetParent(_warningGrid);
                    flag.transform.localScale = new Vector3(1,1,1);
                    flag.transform.localPosition = new Vector3(0,0,0);
                    flag.name = flag.name + "_" + i;

                    flagPool.Add(flag);
                    flag.SetActive(false);
               }
          }

          void LateUpdate()
          {
               // Smoothing weight. With 0.5 s in the denominator, a 60 fps frame (dt ≈ 0.0167)
               // gives pct ≈ 0.032, so the shown value settles over roughly half a second.
               // Unscaled time keeps it independent of Time.timeScale.
               float pct = Time.unscaledDeltaTime / (0.5f + Time.unscaledDeltaTime);
               float currentFPS = 1 / Time.unscaledDeltaTime;
               fps = Mathf.Lerp(fps, currentFPS, pct);
               text.text = Mathf.RoundToInt(fps)  + "fps";

               // Runs every frame, so a lasting dip keeps taking flags and cycles the pool. A
               // value exactly at 30, 20 or 10 matches none of the branches.
               if(fps < mediumWarningThreshold && fps > lowWarningThreshold && fps > criticalWarningThreshold)
               {
                    CreateWarningFlag(mediumFPSColor);
               }
               else if(fps < mediumWarningThreshold && fps < lowWarningThreshold && fps > criticalWarningThreshold)
               {
                    CreateWarningFlag(lowFPSColor);
               }
               else if(fps < criticalWarningThreshold)
               {
                    CreateWarningFlag(criticalFPSColor);
               }
          }

          private void CreateWarningFlag(Color flagColor)
          {
               flagPool[poolIndex].SetActive(true);
               // Moving the reused flag last keeps the newest dip at the end of the grid, reusing
               // the oldest.
               flagPool[poolIndex].transform.SetAsLastSibling();
               flagPool[poolIndex].GetComponent<FPSWarningFlag>().Init(flagColor);
               poolIndex++;

               if(poolIndex > maxFlags)
               {
                    poolIndex = 0;
               }
          }
     }
