/*
 * Scene marker whose world position is a spot for fixedBilliard balls.
 */
using UnityEngine;

namespace CalveNor.FourPlayers.Pool
{
	[ExecuteInEditMode]
	public class BilliardLayoutPosition : MonoBehaviour
	{
		public BilliardType fixedBilliard;
		
		public Vector3 position => this.transform.position;
	}
}
