/*
 * Spins leafRotate_trans about its local up axis at rotationSpeed degrees per second each frame;
 * Deactivate stops the spin and hides the leaf renderer and this object's 2D collider.
 */
using System;
using LanbeTra.ControlFreak;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LanbeTra.Lanvaren.Hopter
{
	public class FlowerLeafControl : MonoBehaviour
	{
		public float rotationSpeed = 500;

		public MeshRenderer leafRenderer;
		public Transform leafRotate_trans;

		public void Deactivate()
		{
			this.enabled = false;
			this.leafRenderer.enabled = false;
			this.collider2D.enabled = false;
		}

		public void Update()
		{
			leafRotate_trans.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
		}
	} //class
} //namespace
