/*
 * Moves a background object left at moveSpeed per second and, once its travelled distance passes
 * repeatedSpriteWidth, snaps it back to x = -width while keeping y and z.
 */
using UnityEngine;

public class RepeatScrollSprite : MonoBehaviour {

    public GameObject bgSet0bg;
	public float moveSpeed;

	private float _xPosMoveChk;
	public float repeatedSpriteWidth = 2048f;
    
	void Update () {
		_xPosMoveChk += moveSpeed * Time.deltaTime;

		float ynow = bgSet0bg.transform.localPosition.y;
		float znow = bgSet0bg.transform.localPosition.z;

        bgSet0bg.transform.localPosition += new Vector3(moveSpeed * -1 * Time.deltaTime, 0.0f, 0.0f);

        if (_xPosMoveChk > repeatedSpriteWidth)
        {
            _xPosMoveChk = 0f;
            bgSet0bg.transform.localPosition = new Vector3(repeatedSpriteWidth * -1, ynow, znow);
        }
    }
}
