/*
 * Makes a rigidbody float at a water surface. Awake makes the body heavy and sluggish. FixedUpdate
 * then pushes up at a randomly offset point whenever that point is near or below the level given
 * to SetWaterLevel, and brakes horizontal motion. Destroying the component restores the body's
 * original mass and angular drag.
 */
using System;
using UnityEngine;

public class Floater : MonoBehaviour {
		private float floatHeight = 0.000085f;
		private float bounceDamp = 50f;
		
		private float dragMulitplier = 50;
		private float angularDragUnderwater = 10;
		
		private float extraFakeWaterLevel =0f;
		
		// Water
		private float waterLevel;
		
		// Buoyancy centre
		private Vector3 buoyancyCentreOffset;
        
        private Rigidbody myRigidbody;
        private float rigidbodyOriginalMass;
        private float rigidbodyOriginalAngularDrag;

		void Awake() {
                myRigidbody = rigidbody;
                rigidbodyOriginalMass = myRigidbody.mass;
                rigidbodyOriginalAngularDrag = myRigidbody.angularDrag;
                
                myRigidbody.angularDrag = angularDragUnderwater;
                myRigidbody.mass = 1000f;
				buoyancyCentreOffset = new Vector3(
					UnityEngine.Random.Range(-0.1f, 0.1f),
					UnityEngine.Random.Range(0.0f, 1.0f),
					UnityEngine.Random.Range(-0.1f, 0.1f)
				);
                myRigidbody.velocity *= 0.5f;
		}

		void FixedUpdate() {
			Vector3 actionPoint = transform.position + transform.TransformDirection(buoyancyCentreOffset);
			// The factor is positive only while the point is less than floatHeight above the
			// water; 0.001 below the surface gives 1 + 0.001/0.000085, about 12.8, so lift rises
			// very steeply with depth.
			float forceFactor = 1-(actionPoint.y -waterLevel)/ floatHeight;
			
			if (forceFactor > 0f) {
				// Upward velocity times bounceDamp is subtracted, so a rising body gets less lift
				// and a sinking one more, which damps the bobbing.
				Vector3 uplift = -Physics.gravity * (forceFactor-myRigidbody.velocity.y*bounceDamp);
				myRigidbody.AddForceAtPosition(uplift, actionPoint);
			}
			
			// Drag to limit speed
			float velocitySqr = myRigidbody.velocity.sqrMagnitude;
			// The drag is the squared total speed times each horizontal velocity component,
			// reversed, so it grows with the cube of speed and never acts on y.
			Vector3 dragVector = new Vector3(velocitySqr * myRigidbody.velocity.x * dragMulitplier, 0, velocitySqr * myRigidbody.velocity.z * dragMulitplier) * -1;
            myRigidbody.AddForce(dragVector);
		}


        public void Reset() {
            Destroy(this);
        }


		public void SetWaterLevel(float _waterLevel) {
			waterLevel = _waterLevel + extraFakeWaterLevel;
		}
        
        void OnDestroy() {
            myRigidbody.mass = rigidbodyOriginalMass;
            myRigidbody.angularDrag = rigidbodyOriginalAngularDrag;
        }
}
