/*
 * Animates a hint finger: an instance cycles through the fingers sprites every half second, and
 * static helpers loop a DOTween sequence that jumps, slides or bobs a given finger transform. Each
 * helper tags its sequence with the finger transform as id and kills earlier tweens on it first,
 * so a new hint replaces the old one and HideFinger can stop it.
 */
using UnityEngine;
using DG.Tweening;

public class FingerScript : MonoBehaviour {

	public Material Mat;
	public Sprite[] fingers;
    public Sprite clickEffect;
    public SpriteRenderer ClickEffectRender;

	public SpriteRenderer m_Render;
	float INTERVAL = 0.5f;
	float m_DeltaTime;
	int m_Count;

	// Use this for initialization
	void Start () {
		m_Render.material = Mat;
	}
	
	// Update is called once per frame
	void Update () {
		m_DeltaTime += Time.deltaTime;
		// Swaps once the accumulated time passes 0.5 seconds and resets it; the modulo wraps the
		// index, so with 3 sprites counts 0,1,2,3 show sprites 0,1,2,0.
		if(fingers.Length > 0 && m_DeltaTime > INTERVAL) {
			m_Render.sprite = fingers[m_Count % fingers.Length];
			m_DeltaTime = 0;
			m_Count++;
		}
	}

    public static void doJumpFinger(Transform finger, Vector3 startPost, Vector3 endPost , float time = 1.4f)
    {
        // Only x and y come from the arguments; the finger keeps its own z.
        Vector3 startPos = new Vector3(startPost.x, startPost.y, finger.position.z);
        Vector3 endPos = new Vector3(endPost.x, endPost.y, finger.position.z);
        DOTween.Kill(finger);
        finger.position = startPos;
        finger.gameObject.SetActive(true);
      Sequence seq = DOTween.Sequence();
      seq.SetId(finger);
      seq.AppendCallback(() => {
          SpriteRenderer sr = finger.GetComponentInChildren<SpriteRenderer>();
          sr.enabled = true;
      });

      // One jump of power 2 over time seconds; with the 2 second pause after the reset, each loop
      // lasts time + 2, which is 3.4 seconds by default.
      seq.Append(finger.DOJump(endPos, 2, 1, time).SetEase(Ease.Linear));
      seq.AppendCallback(() => {

          SpriteRenderer sr = finger.GetComponentInChildren<SpriteRenderer>();
          sr.enabled = false;
          finger.position = startPos;
      });
      seq.AppendInterval(2);
       // -1 loops forever; the sequence runs until killed by its id.
       seq.SetLoops(-1);

    }

    public static void doMoveFinger(Transform finger, Vector3 startPost, Vector3 endPost, float time = 1.4f)
    {
        Vector3 startPos = new Vector3(startPost.x, startPost.y, finger.position.z);
        Vector3 endPos = new Vector3(endPost.x, endPost.y, finger.position.z);
        DOTween.Kill(finger);
        finger.position = startPos;
        finger.gameObject.SetActive(true);
      Sequence seq = DOTween.Sequence();
      seq.SetId(finger);
      seq.AppendCallback(() => {
          SpriteRenderer sr = finger.GetComponentInChildren<SpriteRenderer>();
          sr.enabled = true;
      });

      seq.Append(finger.DOMove(endPos, time).SetEase(Ease.Linear));
      seq.AppendCallback(() => {

          SpriteRenderer sr = finger.GetComponentInChildren<SpriteRenderer>();
          sr.enabled = false;
          finger.position = startPos;
      });
      seq.AppendInterval(2);
       seq.SetLoops(-1);

    }

    public static void doUpdownFinger(Transform finger, Vector3 pos)
    {
        DOTween.Kill(finger);
        SpriteRenderer sr = finger.GetComponentInChildren<SpriteRenderer>();
        sr.enabled = true;
        Vector3 startPos = new Vector3(pos.x, pos.y, finger.position.z);
        finger.position = startPos;
        finger.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.SetId(finger);

        seq.Append(finger.DOMove(finger.position + new Vector3(0, 0.2f, 0), 0.5f).SetEase(Ease.Linear));
        // finger.position is read while the sequence is built, when it equals startPos, so this
        // step returns to the start; each bob is 0.2 up and back over one second.
        seq.Append(finger.DOMove(finger.position, 0.5f).SetEase(Ease.Linear));
        seq.SetLoops(-1);

    }


    public static void HideFinger()
    {
        // GameObject.Find only finds active objects, so a finger already hidden is left as it is.
        GameObject finger = GameObject.Find("finger");
        if (finger != null)
        {
            DOTween.Kill(finger.transform);
            finger.gameObject.SetActive(false);
        }
    }

    public static void HideFinger(GameObject fingerObject)
    {
        if (fingerObject != null)
        {
            DOTween.Kill(fingerObject.transform);
            fingerObject.gameObject.SetActive(false);
        }
    }
}
