/*
 * Keeps a stream of hoops in front of each ball. Hoops sit in one list per ball id and are drawn
 * from a shared pool of inactive hoops. A new batch is laid out only when a ball's list runs
 * empty. Each hoop moves itself and reports a miss here; the miss removes it from its list,
 * returns it to the pool and asks for a new batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace CalveNor.TwoPlayers.FlappyDunk
{
     public class HoopsManager : MonoBehaviour
     {
          //private constructor Fields
          [SerializeField] private Hoop _hoopPrefab;
          [SerializeField] private List<float> _distanceBetweenHoops;
          [SerializeField] private float _hoopSpawnPosition;
          /// <summary>
          /// Distance behind its ball at which a hoop counts as missed; each hoop reads it when
          /// spawned.
          /// </summary>
          [SerializeField] private float _hoopDespawnPosition;
          [SerializeField] private float _hoopMinY,_hoopMaxY;
          [SerializeField] private float _minRotation,_maxRotation;
          /// <summary>
          /// A float, so the loop count rounds up: 3.5 gives four hoops.
          /// </summary>
          [SerializeField] private float _hoopBatchSize;
          
          private Queue<Hoop> _hoopsPool;
          private Dictionary<int,List<Hoop>> _spawnedHoops;
          
          //events
          public UnityAction<Hoop> OnHoopSpawned;
          public UnityAction<Hoop> OnHoopDespawned;
          public UnityAction<Hoop> OnHoopMissed;
          
          private ControllerFlappyDunk _controller;

          //public gettter only properties
          public float HoopDespawnPosition => _hoopDespawnPosition;
          
          //methods
          public void Init(ControllerFlappyDunk controller)
          {   
               _controller = controller;
               _hoopsPool = new Queue<Hoop>();
               // Only ids 0 and 1 have lists, so each ball id must be one of these; Init must run
               // after both balls exist, since it spawns the first batch at once.
               _spawnedHoops = new Dictionary<int, List<Hoop>> { [0] = new List<Hoop>(), [1] = new List<Hoop>() };
               SpawnHoopBatch();
          }
          
          /// <summary>
          /// A ball with no hoop left gets the next batch: the first at the spawn distance ahead of
          /// it, the others at the current spacing, at a random height (from the middle of the
          /// screen, towards the ball's side) and tilt.
          /// </summary>
          public void SpawnHoopBatch()
          {
               foreach (BallController ball in new[] { _controller.Player1, _controller.Player2 })
               {
                    if (_spawnedHoops[ball.Id].Count > 0)
                         continue;
                    float distance = _distanceBetweenHoops[Mathf.Min(_controller.GetCurrentDifficulty(), _distanceBetweenHoops.Count - 1)];
                    for (int i = 0; i < _hoopBatchSize; i++)
                    {
                         // Example: a spawn position of 10, spacing of 4 and three hoops put them
                         // 10, 14 and 18 units along the ball's right.
                         Vector3 along = ball.transform.right * (_hoopSpawnPosition + i * distance);
                         Vector3 up = ball.transform.up * Random.Range(_hoopMinY, _hoopMaxY);
                         // The position starts from the ball's x at height 0, the middle, and the
                         // tilt adds a random angle to the ball's own.
                         SpawnHoop(ball, new Vector3(ball.transform.position.x, 0f) + along + up, new Vector3(0f, 0f, ball.transform.eulerAngles.z + Random.Range(_minRotation, _maxRotation)));
                    }
               }
          }
          
          public Hoop SpawnHoop(BallController target,Vector2 spawnPosition,Vector3 rotation)
          {
               Hoop hoop = _hoopsPool.Count > 0 ? _hoopsPool.Dequeue() : Instantiate(_hoopPrefab, transform);
               hoop.transform.position = spawnPosition;
               hoop.transform.eulerAngles = rotation;
               hoop.SetTarget(target);
               hoop.Spawn(_controller);
               _spawnedHoops[target.Id].Add(hoop);
               OnHoopSpawned?.Invoke(hoop);
               return hoop;
          }
          
          public void DespawnHoop(Hoop hoop)
          {
               // Removal comes before pooling because Despawn clears the hoop's Target, which
               // gives the list to remove it from.
               _spawnedHoops[hoop.Target.Id].Remove(hoop);
               OnHoopDespawned?.Invoke(hoop);
               AddHoopToPool(hoop);
               // If this was the ball's last hoop, its next batch is laid out now.
               SpawnHoopBatch();
          }
          
          public void AddHoopToPool(Hoop hoop)
          {
               hoop.Despawn();
               _hoopsPool.Enqueue(hoop);
          }
          
          public void HoopMissed(Hoop hoop)
          {
               OnHoopMissed?.Invoke(hoop);
               DespawnHoop(hoop);
          }
     }
}
