/*
 * Sets balls on the table. White and black are existing balls moved onto a spot, while the red,
 * blue, green and yellow prefabs are instantiated under the container in their configured counts.
 * Spots are BilliardLayoutPosition markers, each tagged with the ball type it takes. One is drawn
 * at random among the matching markers for each ball, so two balls of one colour can share a
 * marker. Every ball placed ends up in Billiards, which CreateLayout rebuilds from empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.FourPlayers.Pool
{
    public class BilliardLayout : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Billiard _billiardWhite = null;
        [SerializeField] private Billiard _billiardBlack = null;
        [SerializeField] private Transform _billiardsContainer = null;
        /// <summary>
        /// Needs at least one marker for each type placed: with none, the matching list is empty
        /// and indexing it throws.
        /// </summary>
        [SerializeField] private List<BilliardLayoutPosition> _layoutPositions = null;
        [Header("Prefabs")]
        [SerializeField] private Billiard _billiardRed = null;
        [SerializeField] private Billiard _billiardBlue = null;
        [SerializeField] private Billiard _billiardGreen = null;
        [SerializeField] private Billiard _billiardYellow = null;
        [Header("Configuration")]
        [SerializeField] private int _numberOfRedBilliards = 1;
        [SerializeField] private int _numberOfBlueBilliards = 1;
        [SerializeField] private int _numberOfGreenBilliards = 1;
        [SerializeField] private int _numberOfYellowBilliards = 1;

        private List<Billiard> _billiards = new List<Billiard>();

        public List<Billiard> Billiards { get => _billiards; private set => _billiards = value; }

        public void CreateLayout()
        {
            ConfigureBilliardsInLayout();
        }

        /// <summary>
        /// White and black at their fixed spots, then each colour's count of copies at random spots marked for it.
        /// </summary>
        private void ConfigureBilliardsInLayout()
        {
            // Cleared so a repeat call does not append to the old list; white and black are moved,
            // not recreated.
            _billiards.Clear();
            _billiardWhite.SetPosition(GetLayoutPosition(BilliardType.White, out BilliardLayoutPosition _));
            _billiardBlack.SetPosition(GetLayoutPosition(BilliardType.Black, out BilliardLayoutPosition _));
            _billiards.Add(_billiardWhite);
            _billiards.Add(_billiardBlack);
            SpawnBilliards(_billiardRed, _numberOfRedBilliards);
            SpawnBilliards(_billiardBlue, _numberOfBlueBilliards);
            SpawnBilliards(_billiardGreen, _numberOfGreenBilliards);
            SpawnBilliards(_billiardYellow, _numberOfYellowBilliards);
        }

        private void SpawnBilliards(Billiard prefab, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The spot is looked up by the prefab's own billiardType and given as a world
                // position; the container only becomes the parent.
                Billiard billiard = Instantiate(prefab, GetLayoutPosition(prefab.billiardType, out BilliardLayoutPosition _), Quaternion.identity, _billiardsContainer);
                _billiards.Add(billiard);
            }
        }

        private void SetPrefabsActive(bool active)
        {
            _billiardWhite?.gameObject.SetActive(active);
            _billiardBlack?.gameObject.SetActive(active);
            _billiardRed?.gameObject.SetActive(active);
            _billiardBlue?.gameObject.SetActive(active);
            _billiardGreen?.gameObject.SetActive(active);
            _billiardYellow?.gameObject.SetActive(active);
        }

        private Vector3 GetLayoutPosition(BilliardType billiardType, out BilliardLayoutPosition positionFound)
        {
            var list = _layoutPositions.FindAll(position => position.fixedBilliard == billiardType);
            // The upper bound is exclusive: three matching markers give index 0, 1 or 2.
            positionFound = list[UnityEngine.Random.Range(0, list.Count)];
            return positionFound.position;
        }
    }
}
