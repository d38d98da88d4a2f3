/*
 * Drives one dress-up character built on CharactorBase: it keeps the chosen hair, cloth, jeans,
 * shoes and bandage ids, persists them to PlayerPrefs under "harry:" keys, and swaps the
 * character's sprite parts to match. Each Change method records its id, hides whichever starting
 * layer is still showing (the bhf parts, slippers, towel, wet hair or head bandage), and points
 * DynamicAsset urls at per-id image paths. UpdateHarry reapplies the stored ids, so Load should
 * run first or the ids are still -1. A separate acne flow tracks each spot's step in acnesStep,
 * which Start sizes to the acnes array, and shrinks spots with DOTween scale tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Harry : CharactorBase
{
	public SpriteRenderer bhf_arm_r;
	public SpriteRenderer bhf_arm_l;
	public SpriteRenderer bhf_forearm_r;
	public SpriteRenderer bhf_body;
	public SpriteRenderer shigao_cloth;
	public SpriteRenderer bandage1;
	public SpriteRenderer bandage2;
	public SpriteRenderer bandage3;
	public SpriteRenderer hair_bandge;

	public SpriteRenderer bhf_leg_r;
	public SpriteRenderer bhf_foreleg_r;
	public SpriteRenderer bhf_hip;
	public SpriteRenderer bhf_leg_l;
	public SpriteRenderer bhf_foreleg_l;

	public SpriteRenderer slipper_l;
	public SpriteRenderer slipper_r;

	public GameObject shigao;
	public GameObject shigao_daizi_2;
	public GameObject shigao_daizi_1;

	public GameObject face_scars;

	//裙子
	public GameObject shigao_arm;
	public DynamicAsset cloth_0_arm_r;
	public DynamicAsset cloth_0_arm_l;
	public DynamicAsset cloth_0_body;

	//毛巾
	public GameObject towel;

	//牛仔裤
	public DynamicAsset jeans_0_leg_r;
	public DynamicAsset jeans_0_leg_l;
	public DynamicAsset jeans_0_foreleg_r;
	public DynamicAsset jeans_0_foreleg_l;
	public DynamicAsset jeans_0_hip;
	public DynamicAsset jeans_1_hip;

	public GameObject pjjeans_hip;
	public GameObject pjjeans_leg_r;
	public GameObject pjjeans_leg_l;

	//鞋子
	public DynamicAsset shoes_0_foot_l;
	public DynamicAsset shoes_0_foot_r;

	//痘痘
	public GameObject[] acnes;
	//痘痘的涂抹步骤
	public int[] acnesStep;

	//胳膊
	public GameObject arm_l;
	public GameObject forearm_l;
	public GameObject hand_l_1;

	//发型
	public DynamicAsset hair_0;
	public DynamicAsset hair_1;

	public GameObject hair_wet;

	//=======数据=========

	//发型
	int _hairId = -1;
	/// <summary>
	/// Each id stays -1 until Load or its Change method sets it; ChangeHair reads -1 as "keep the
	/// stored id".
	/// </summary>
	int _clothId = -1;
	int _jeanId = -1;
	int _shoesId = -1;
	int _bangdageId = -1;



	#region"***********保存与读取*************"

	/// <summary>加载哈里波特数据</summary>
	public void Load()
	{
		// Defaults apply when no key has been saved yet: hair 2, cloth 3, jeans 3, shoes 1,
		// bandage 0. The key strings must match those in Save and SaveBangdage.
		_hairId = PlayerPrefs.GetInt("harry:_hairId", 2);
		_clothId = PlayerPrefs.GetInt("harry:_clothId", 3);
		_jeanId = PlayerPrefs.GetInt("harry:_jeanId", 3);
		_shoesId = PlayerPrefs.GetInt("harry:_shoesId", 1);
		_bangdageId = PlayerPrefs.GetInt("harry:_bangdageId", 0);
	}

	/// <summary>保存绷带数据</summary>
	public void SaveBangdage()
	{
		// Writes only the bandage id, so the other ids keep whatever was last written by Save.
		PlayerPrefs.SetInt("harry:_bangdageId", _bangdageId);
	}

	/// <summary>保存哈里波特数据</summary>
	public void Save()
	{
		PlayerPrefs.SetInt("harry:_hairId", _hairId);
		PlayerPrefs.SetInt("harry:_clothId", _clothId);
		PlayerPrefs.SetInt("harry:_jeanId", _jeanId);
		PlayerPrefs.SetInt("harry:_shoesId", _shoesId);
		PlayerPrefs.SetInt("harry:_bangdageId", _bangdageId);
	}

	public void Reset()
	{
	}

	public int GetBangdageId()
	{
		return _bangdageId;
	}

	#endregion
	

	#region"***********痘痘*************"
	/// <summary>挤破痘痘</summary>
	public void OnAcneBoom(int index)
	{
		// The step only advances from 0 to 1, so a repeated call on the same spot does nothing. An
		// index outside acnesStep or acnes throws IndexOutOfRangeException.
		if(acnesStep[index] == 0)
		{
			acnesStep[index] = 1;
			acnes[index].GetComponent<DynamicAsset>().url = "Stage4/tools/acne_2.png";
		}
	}

	public void OnAloeVera(int index)
	{
		// Aloe vera only acts on a spot already at step 1, so it cannot be applied before the spot
		// is popped, and step 2 is final.
		if(acnesStep[index] == 1)
		{
			acnesStep[index] = 2;
			acnes[index].GetComponent<DynamicAsset>().url = "Stage4/tools/aloe_vera_gel_3.png";

			// The spot shrinks to zero over 0.5 seconds and is deactivated only when the tween
			// completes; the lambda captures index for that callback.
			acnes[index].transform.DOScale(Vector3.zero, 0.5f).OnComplete (() => {
				acnes[index].gameObject.SetActive(false);
			});
		}
	}
	#endregion

	/// <summary>刷新干净哈里波特数据</summary>
	public void UpdateHarry()
	{
		// Order matters only in that HairFinished runs last and uses the "_1" hair image, so any
		// hair shown by an earlier ChangeHair is replaced.
		ChangeJeans(_jeanId);
		ChangeCloth(_clothId);
		ChangeShoes(_shoesId);
		HairFinished();
	}
		
	/// <summary>显示左侧胳膊</summary>
	public void ShowLeftHand()
	{
		// Hides every shigao plaster and belt piece together with the arm, then shows the three
		// left-arm objects.
		shigao.SetActive(false);
		shigao_daizi_2.SetActive(false);
		shigao_daizi_1.SetActive(false);
		shigao_arm.SetActive(false);

		arm_l.SetActive(true);
		forearm_l.SetActive(true);
		hand_l_1.SetActive(true);
	}

	/// <summary>隐藏脸上伤痕</summary>
	public void HideFaceScars()
	{
		face_scars.SetActive(false);
	}

	#region"*************换裤子*************"
	/// <summary>裤子变更</summary>
	public Vector3 ChangeJeans(int jeansIndex)
	{
		// The id is stored before any file check, so it is kept even when no images exist for it.
		_jeanId = jeansIndex;

		string resPath = CommonDef.getSteamingAssetsPath();
		// The five bhf leg parts are hidden as a group, keyed only on whether bhf_leg_r is active.
		if(bhf_leg_r.gameObject.activeSelf)
		{
			bhf_leg_r.gameObject.SetActive(false);
			bhf_foreleg_r.gameObject.SetActive(false);
			bhf_hip.gameObject.SetActive(false);
			bhf_leg_l.gameObject.SetActive(false);
			bhf_foreleg_l.gameObject.SetActive(false);
		}
		// pjjeans_hip may be unassigned, so it is null-checked. Its leg parts are not checked and
		// are hidden whenever the hip is active.
		if(pjjeans_hip != null && pjjeans_hip.gameObject.activeSelf)
		{
			pjjeans_hip.gameObject.SetActive(false);
			pjjeans_leg_r.gameObject.SetActive(false);
			pjjeans_leg_l.gameObject.SetActive(false);
		}
				
		// The existence check uses the full streaming-assets path, while url gets only the
		// relative part. "D2" pads the id, so id 3 gives "Stage2/jeans/jeans_03_leg_l.png". Each
		// of the six parts is shown only if its own file exists.
		if (IsFileExists(resPath + "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_leg_l.png"))
		{
			jeans_0_leg_l.enabled = true;
			jeans_0_leg_l.gameObject.SetActive(true);
			jeans_0_leg_l.url = "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_leg_l.png";
		}
		else
		{
			jeans_0_leg_l.gameObject.SetActive(false);
		}
		
		if (IsFileExists(resPath + "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_leg_r.png"))
		{
			jeans_0_leg_r.enabled = true;
			jeans_0_leg_r.gameObject.SetActive(true);
			jeans_0_leg_r.url = "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_leg_r.png";
		}
		else
		{
			jeans_0_leg_r.gameObject.SetActive(false);
		}
		
		if (IsFileExists(resPath + "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_foreleg_r.png"))
		{
			jeans_0_foreleg_r.enabled = true;
			jeans_0_foreleg_r.gameObject.SetActive(true);
			jeans_0_foreleg_r.url = "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_foreleg_r.png";
		}
		else
		{
			jeans_0_foreleg_r.gameObject.SetActive(false);
		}
		
		if (IsFileExists(resPath + "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_foreleg_l.png"))
		{
			jeans_0_foreleg_l.enabled = true;
			jeans_0_foreleg_l.gameObject.SetActive(true);
			jeans_0_foreleg_l.url = "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_foreleg_l.png";
		}
		else
		{
			jeans_0_foreleg_l.gameObject.SetActive(false);
		}
		
		if (IsFileExists(resPath + "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_hip.png"))
		{
			jeans_0_hip.enabled = true;
			jeans_0_hip.gameObject.SetActive(true);
			jeans_0_hip.url = "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_hip.png";
		}
		else
		{
			jeans_0_hip.gameObject.SetActive(false);
		}
		
		if (IsFileExists(resPath + "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_pd_hip.png"))
		{
			jeans_1_hip.enabled = true;
			jeans_1_hip.gameObject.SetActive(true);
			jeans_1_hip.url = "Stage2/jeans/jeans_" + _jeanId.ToString("D2") + "_pd_hip.png";
		}
		else
		{
			jeans_1_hip.gameObject.SetActive(false);
		}

		// Returns the hip's world position even when the hip was just deactivated because its file
		// is missing.
		return jeans_0_hip.transform.position;
	}
	#endregion

	#region"*************绷带*************"

	public void OnBandageOnHeadCut(int cutIndex)
	{
		// Values 1 to 3 swap the matching head bandage for the object at child index 1 of its
		// parent; any other value does nothing.
		switch(cutIndex)
		{
		case 1:
			bandage1.gameObject.SetActive(false);
			bandage1.transform.parent.GetChild(1).gameObject.SetActive(true);
			break;
		case 2:
			bandage2.gameObject.SetActive(false);
			bandage2.transform.parent.GetChild(1).gameObject.SetActive(true);
			break;
		case 3:
			bandage3.gameObject.SetActive(false);
			bandage3.transform.parent.GetChild(1).gameObject.SetActive(true);
			break;
		default:
			break;
		}
	}

	public void OnBeltMoveOut()
	{
		shigao_daizi_1.SetActive(false);
		shigao_daizi_2.SetActive(false);
	}

	/// <summary>隐藏胳膊上的绷带</summary>
	public void OnHideBangdageOnArm()
	{
		shigao.SetActive(false);
	}

	public void HideBhf()
	{
		bhf_arm_r.gameObject.SetActive(false);
		bhf_arm_l.gameObject.SetActive(false);
		bhf_forearm_r.gameObject.SetActive(false);
		bhf_body.gameObject.SetActive(false);
		shigao_cloth.gameObject.SetActive(false);
	}

	/// <summary>隐藏头部绷带</summary>
	public void HideBandage()
	{
		// The child at index 1 of each bandage's parent is hidden as well, so both the uncut and
		// the cut bandage pieces disappear.
		bandage1.transform.parent.GetChild(1).gameObject.SetActive(false);
		bandage2.transform.parent.GetChild(1).gameObject.SetActive(false);
		bandage3.transform.parent.GetChild(1).gameObject.SetActive(false);

		bandage1.gameObject.SetActive(false);
		bandage2.gameObject.SetActive(false);
		bandage3.gameObject.SetActive(false);
		hair_bandge.gameObject.SetActive(false);
	}

	public void HideHeadBandage()
	{
		HideBandage();
		// The plain hair sprite is shown because the hair_bandge layer was just hidden.
		hair_0.gameObject.SetActive(true);
	}
	#endregion

	#region"***********换发型************"
	/// <summary>发型变更</summary>
	public void ChangeHair(int hairId)
	{
		// Passing -1 reapplies the current id. The id is not zero-padded, so id 2 gives
		// "Stage2/tools/hair_2_2.png".
		if(hairId == -1)
		{
			hairId = _hairId;
		}
		_hairId = hairId;

		// The head bandage is cleared only on the first change while it is still showing; later
		// calls skip this.
		if(hair_bandge.gameObject.activeSelf)
		{
			HideBandage();
			hair_0.gameObject.SetActive(true);
		}

		// When hair_1 is assigned it takes over and hair_0 is hidden; otherwise hair_0 itself gets
		// the new image.
		if(hair_1 != null)
		{
			hair_0.gameObject.SetActive(false);
			hair_1.gameObject.SetActive(true);
			hair_1.enabled = true;
			hair_1.url = "Stage2/tools/hair_" + _hairId + "_2.png";
		}
		else
		{
			hair_0.enabled = true;
			hair_0.url = "Stage2/tools/hair_" + _hairId + "_2.png";
		}

	}
	#endregion

	#region"**********换绷带**********"
	/// <summary>绷带变更</summary>
	public void ChangeBangdage(int bangdageIndex)
	{
		_bangdageId = bangdageIndex;

		// The url is not padded, so id 0 gives "Stage1/bengdai/bengdai_0.png".
		shigao.GetComponent<DynamicAsset>().enabled = true;
		shigao.GetComponent<DynamicAsset>().url = "Stage1/bengdai/bengdai_" + _bangdageId + ".png";
	}
	#endregion

	#region"**********换鞋**********"
	/// <summary>鞋变更</summary>
	public Vector3 ChangeShoes(int shoesId)
	{
		Debug.Log("ShoeChange:" + shoesId);
		_shoesId = shoesId;

		// The shoe objects are switched on only while the slippers are still active. After the
		// first change they stay in whatever state they are in.
		if(slipper_l.gameObject.activeSelf)
		{
			slipper_l.gameObject.SetActive(false);
			slipper_r.gameObject.SetActive(false);
			shoes_0_foot_l.gameObject.SetActive(true);
			shoes_0_foot_r.gameObject.SetActive(true);
		}
		// Both feet use the same "_fool.png" image for a given id, e.g. id 1 gives
		// "Stage2/shoes/shoes_01_fool.png".
		shoes_0_foot_l.url = "Stage2/shoes/shoes_" + _shoesId.ToString("D2") + "_fool.png";
		shoes_0_foot_r.url = "Stage2/shoes/shoes_" + _shoesId.ToString("D2") + "_fool.png";

		// The left foot's world position is returned to the caller.
		return shoes_0_foot_l.transform.position;
	}
	#endregion

	#region"*********换毛巾*********"
	/// <summary>头发擦干</summary>
	public void HairFinished()
	{
		// Clearing wet hair restores hair_0 first, so the branch below can still hide it when
		// hair_1 exists.
		if(hair_wet.activeSelf)
		{
			hair_wet.SetActive(false);
			hair_0.gameObject.SetActive(true);
		}

		// The "_1" suffix marks the dried image, while ChangeHair uses "_2".
		if(hair_1 != null)
		{
			hair_0.gameObject.SetActive(false);
			hair_1.gameObject.SetActive(true);
			hair_1.enabled = true;
			hair_1.url = "Stage2/tools/hair_" + _hairId + "_1.png";
		}
		else
		{
			hair_0.enabled = true;
			hair_0.url = "Stage2/tools/hair_" + _hairId + "_1.png";
		}
	}
	#endregion

	#region"***************换裙子**************"
	/// <summary>衣服变更</summary>
	public Vector3 ChangeCloth(int clothId)
	{
		_clothId = clothId;

		// The first cloth change replaces the bhf body layer. The check is on bhf_body alone, and
		// HideBhf also hides the arm parts and shigao_cloth.
		if(bhf_body.gameObject.activeSelf)
		{
			HideBhf();
			cloth_0_arm_r.gameObject.SetActive(true);
			cloth_0_arm_l.gameObject.SetActive(true);
			cloth_0_body.gameObject.SetActive(true);
		}

		// towel may be unassigned. When it is still showing it is removed and the cloth parts are
		// shown in its place.
		if(towel != null && towel.gameObject.activeSelf)
		{
			towel.SetActive(false);
			cloth_0_arm_r.gameObject.SetActive(true);
			cloth_0_arm_l.gameObject.SetActive(true);
			cloth_0_body.gameObject.SetActive(true);
		}

		// Cloth id 2 shows only the body image and no sleeves. Every other id shows both arm
		// images.
		if(clothId == 2)
		{
			cloth_0_arm_r.gameObject.SetActive(false);
			cloth_0_arm_l.gameObject.SetActive(false);
		}
		else
		{
			cloth_0_arm_r.gameObject.SetActive(true);
			cloth_0_arm_l.gameObject.SetActive(true);
		}

		cloth_0_arm_r.enabled = true;
		cloth_0_arm_l.enabled = true;
		cloth_0_body.enabled = true;
		cloth_0_arm_r.url = "Stage2/cloth/cloth_" + _clothId.ToString("D2") + "_arm_r.png";
		cloth_0_arm_l.url = "Stage2/cloth/cloth_" + _clothId.ToString("D2") + "_arm_l.png";
		cloth_0_body.url = "Stage2/cloth/cloth_" + _clothId.ToString("D2") + "_body.png";

		// The body's world position is returned to the caller.
		return cloth_0_body.transform.position;
	}
	#endregion

	#region"*************涂抹痘痘***************"
	/// <summary>痘痘消失</summary>
	public Sequence AcneDisappear(int index)
	{
		 // Unlike OnAloeVera, this neither checks nor changes acnesStep and does not deactivate
		 // the spot.
		 acnes[index].GetComponent<DynamicAsset>().url = "Stage4/tools/aloe_vera_gel_3.png";
		
		Sequence sequence = DOTween.Sequence();
		// Three tweens run in turn: to 0.3 scale in 0.2 s, down to 0.2 over 2 s, then to zero in
		// 0.5 s, 2.7 s in all. The sequence is returned so the caller can attach callbacks.
		sequence.Append(acnes[index].transform.DOScale(new Vector3(0.3f, 0.3f, 0.3f), 0.2f));
		sequence.Append(acnes[index].transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 2f));
		sequence.Append(acnes[index].transform.DOScale(Vector3.zero, 0.5f));
		return sequence;
	}
	#endregion

	#region"***********进入界面初始化**********"
	// Use this for initialization

	void Start () 
	{
		// 痘痘的动画状态设置
		if(acnes != null)
		{
			// Any acnesStep set in the inspector is replaced by a new array the same length as
			// acnes, with every spot at step 0. If acnes is null, acnesStep is left as it is.
			int acneCount = acnes.Length;
			acnesStep = new int[acneCount];
			for(int i = 0; i < acneCount; i++)
			{
				acnesStep[i] = 0;
			}
		}	
	}	
	#endregion
	
	// Update is called once per frame
	void Update () 
	{
	
	}


}
