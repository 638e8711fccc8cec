/*
 * Moves an object along a chain of transforms. In spline mode a follower is built once in Awake
 * and drives the motion; otherwise Update walks point to point and back again at a constant speed.
 * Helicopter mode also tilts the object toward its horizontal direction of travel. The path points
 * are unparented at start so they stay fixed in the world while the object moves.
 */
using UnityEngine;

public class FollowPathObject : MonoBehaviour
{
    #region Variables
    
    public Transform[] pathPoints;

		public BaseSpline.SplineWrapMode loopType;

    public float time;

    public bool helicopterMovement = false;
    public bool splineMovement;

		public bool orientToPath = false;

    Vector3 previousPosition;

    private Transform myTransform;
    private Vector3 originalEulerRotation;

    private int moveTarget;
    private float speed;

		private bool movingForward = true;
    #endregion
    
    #region Monobehaviour

		BezierSplineComponent splineComponent;

    void Awake()
    {
        myTransform = transform;
        originalEulerRotation = myTransform.eulerAngles;
        
        float distance = 0;
        
        //calcular distância e velocidade
        for (int i = 0; i < pathPoints.Length; i++)
        {
            if (i != 0)
            {
                distance += (pathPoints[i].position - pathPoints[i - 1].position).magnitude;
            }
        }

        // Speed covers the path out and back within time seconds: points 10 units apart in total
        // with time 5 give 2*10/5 = 4 units per second.
        speed = 2*distance / time;
				
        foreach (Transform point in pathPoints)
        {
            point.parent = null;
        }

				if(splineMovement) {
					splineComponent = BravoSpline.CreateSpline(pathPoints,gameObject,BaseSpline.SplineReparamType.Simple);
					BravoSpline.StartFollowing(splineComponent,gameObject,time,true,Vector3.up,loopType,orientToPath);
				}
        
    }

    void Update()
    {
        if (!splineMovement)
        {
					myTransform.position = Vector3.MoveTowards(myTransform.position,pathPoints[moveTarget].position,Time.deltaTime*speed);
						// A target counts as reached within about 0.316 units (squared distance
						// 0.1), and the index then steps in the current direction.
						if( (myTransform.position - pathPoints[moveTarget].position).sqrMagnitude < 0.1f) {
							if(movingForward) {
								moveTarget++;
							}else {
								moveTarget--;
							}

							// Stepping past the last point clamps the index to it and turns the
							// walk backward.
							if(moveTarget >= pathPoints.Length) {
								moveTarget = pathPoints.Length -1;
								movingForward = false;
							}

							if(moveTarget < 0) {
								// Going below zero means point 0 was just reached, so the next
								// target is point 1 and the walk turns forward.
								moveTarget =1;
								movingForward = true;
							}
						}
        }

        if (helicopterMovement)
        {
            float maxTilt = 15f;
            // previousPosition is zero until the first frame stores a position, so no tilt is
            // applied before a real movement delta exists.
            if (previousPosition != Vector3.zero)
            {
                Vector3 deltaPosition = myTransform.position - previousPosition;

                if (deltaPosition.x < 0)
                {
                    // The tilt turns at 5 degrees per second toward the starting angles plus or
                    // minus 15 degrees about x, chosen by the sign of x movement; with no x
                    // movement the current tilt is kept.
                    myTransform.rotation = Quaternion.RotateTowards(myTransform.rotation, Quaternion.Euler(originalEulerRotation + Vector3.left*maxTilt), 5*Time.deltaTime);
                }
                else if (deltaPosition.x > 0)
                {
                    myTransform.rotation = Quaternion.RotateTowards(myTransform.rotation, Quaternion.Euler(originalEulerRotation + Vector3.right*maxTilt), 5*Time.deltaTime);
                }
            }

            previousPosition = myTransform.position;
        }
    }

    void OnDrawGizmos()
    {
        if (pathPoints != null && pathPoints.Length >= 2)
        {
            iTween.DrawPath(pathPoints, Color.green);
        }

    }
    #endregion
}
