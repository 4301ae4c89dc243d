/*
 * Keeps the camera at the target's offset measured in Start (plus XOffset and YOffset), with z
 * pinned at -10 and y clamped between minY and maxY.
 */
using UnityEngine;

public class FollowerCam : MonoBehaviour {

  public float minY;

  public float maxY = 11.11f;

  [ReadOnly]
  public float xDifference;

  [ReadOnly]
  public float yDifference;

  public Transform target;

  public float XOffset;
  public float YOffset;

	// Use this for initialization
	void Start () {

    xDifference = transform.position.x - target.position.x + XOffset;
    yDifference = transform.position.y - target.position.y + YOffset;
	}

  // Update is called once per frame
  void Update()
  {
    // A destroyed target compares equal to null, so the camera stays where it last was.
    if (target == null) return;

    Vector3 pos = target.transform.position;

    pos.z = -10;

    pos.x += xDifference;

    pos.y += yDifference;

    if (pos.y > maxY) pos.y = maxY;

    if (pos.y < minY) pos.y = minY;

    this.transform.position = pos;
  }
}
