/*
 * Places its object at the given point, tweens it to spoonPos, plays a drink sound, then rotates
 * and fades its first child before sending OnSpoonFinish to the stage.
 */
using UnityEngine;
using DG.Tweening;

public class SpoonForHarry : MonoBehaviour {

    public Transform spoonPos;
    public StageBase stage;

    public void Play(Vector3 pos)
    {
        this.transform.position = pos;
        this.transform.DOMove(spoonPos.position, 0.5f).OnComplete(()=>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/drink");
            this.transform.DORotateQuaternion(spoonPos.rotation,0.5f).OnComplete(()=>
            {
               this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0f), 0.5f).OnComplete(()=>
                {
                    stage.SendMessage("OnSpoonFinish");
                });

            });
        });
    }
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
