using System;
using System.Collections;
using System.Collections.Generic;
using CalveNor.Games2D;
using CalveNor.TwoPlayers.AirHockey;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace CalveNor.TwoPlayers.FlappyDunk
{
     /// <summary>
     /// Spawns hoops in batches along each ball's path, recycles them through a pool, and reports
     /// spawns, despawns and misses.
     /// </summary>
     public class HoopsManager : MonoBehaviour
     {
          //private constructor Fields
          [SerializeField] private Hoop _hoopPrefab;
          /// <summary>
          /// Spacing list, one entry per step like the controller's hoop sizes.
          /// </summary>
          [SerializeField] private List<float> _distanceBetweenHoops;
          [SerializeField] private float _hoopSpawnPosition;
          [SerializeField] private float _hoopDespawnPosition;
          /// <summary>
          /// Spawned hoops get a random Y and rotation within these bounds.
          /// </summary>
          [SerializeField] private float _hoopMinY,_hoopMaxY;
          [SerializeField] private float _minRotation,_maxRotation;
          [SerializeField] private float _hoopBatchSize;
          
          private Queue<Hoop> _hoopsPool;
          /// <summary>
          /// Active hoops grouped by an integer key.
          /// </summary>
          private Dictionary<int,List<Hoop>> _spawnedHoops;
          
          //events
          public UnityAction<Hoop> OnHoopSpawned;
          /// <summary>
          /// Raised when a hoop leaves play.
          /// </summary>
          public UnityAction<Hoop> OnHoopDespawned;
          /// <summary>
          /// Raised when a ball passes a hoop without scoring.
          /// </summary>
          public UnityAction<Hoop> OnHoopMissed;
          
          private ControllerFlappyDunk _controller;

          //public gettter only properties
          public float HoopDespawnPosition => _hoopDespawnPosition;
          
          //methods
          public void Init(ControllerFlappyDunk controller)
          {   
          }
          
          public void SpawnHoopBatch()
          {
          }
          
          /// <summary>
          /// Places a hoop for the target ball at the given position and Euler rotation.
          /// </summary>
          public Hoop SpawnHoop(BallController target,Vector2 spawnPosition,Vector3 rotation)
          {
               return null;
          }
          
          public void DespawnHoop(Hoop hoop)
          {
          }
          
          /// <summary>
          /// Puts a hoop back in the pool so a later spawn reuses it instead of instantiating.
          /// </summary>
          public void AddHoopToPool(Hoop hoop)
          {
          }
          
          public void HoopMissed(Hoop hoop)
          {
          }
     }
}
