/*
 * Drives Kylie's dress-up outfit. For hair, top, hip, one-piece dress, shoes, earrings and
 * necklace, it switches between built-in default sprites and DynamicAsset slots whose url points
 * at a numbered png under Stage3. An id of 0 selects the default look, and other ids are formatted
 * into file names. Optional arm and leg overlays are shown only when their png exists in the
 * streaming assets folder. Chosen ids are kept in private fields, written to and read from
 * PlayerPrefs by Save and Load, and pushed back onto the scene by UpdateKylie. Each Change method
 * returns the world position of its main slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class Kylie : CharactorBase {
    public GameObject Tshirt;

    public GameObject jeans_hip;
    public GameObject jeans_l;
    public GameObject jeans_r;

    public DynamicAsset clothAsset;
    public DynamicAsset clothTshirtAsset;

    public DynamicAsset arm_l;
    public DynamicAsset arm_r;
    public DynamicAsset arm_Tshirt_l;
    public DynamicAsset arm_Tshirt_r;
    
    public DynamicAsset dresshipAsset;
    public DynamicAsset hipAsset;
    public DynamicAsset hip_l;
    public DynamicAsset hip_r;
    public DynamicAsset foreleg_l;
    public DynamicAsset foreleg_r;

    public GameObject hair_q;
    public GameObject hair_q_0;
    public GameObject hair2;
    public GameObject hair_blow;

    public DynamicAsset hairAsset;

    public GameObject shoes_l;
    public GameObject shoes_r;

    public GameObject foot_l_d;
    public GameObject foot_r_d;

    public GameObject foot_l_c;
    public GameObject foot_r_c;

    public DynamicAsset shoes_lAsset;
    public DynamicAsset shoes_rAsset;

    public GameObject earring_r;
    public GameObject earring_l;
    public DynamicAsset earring_r_Asset;
    public DynamicAsset earring_l_Asset;
    public DynamicAsset necklace_Asset;

    /// <summary>
    /// True while a one-piece dress replaces the separate top and hip. ChangeDress sets it, and
    /// ChangeCloth and ChangeHip clear it.
    /// </summary>
    private bool _isDress = false;
    /// <summary>
    /// Selected variant per slot. An id of 0 means the default sprite is shown.
    /// </summary>
    private int _hairId = 0;
    private int _clothId = 0;
    private int _hipId = 0;
    private int _dressId = 0;
    private int _shoesId = 0;
    private int _earringId = 0;
    private int _necklaceId = 0;
    public void HideDefaultCloth()
    {
        if (Tshirt.activeSelf)
        {
            Tshirt.SetActive(false);
        }
    }

    public void ShowDefaultCloth()
    {
        if (!Tshirt.activeSelf)
        {
            Tshirt.SetActive(true);
        }
    }

    public void ShowCommonDressCloth()
    {
        if (!clothAsset.gameObject.activeSelf)
        {
            clothAsset.gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// Also hides the dress arm overlays, but only when the dress top was active; if the top was
    /// already hidden, the arms are left as they are.
    /// </summary>
    public void HideCommonDressCloth()
    {
        if (clothAsset.gameObject.activeSelf)
        {
            clothAsset.gameObject.SetActive(false);
            arm_l.gameObject.SetActive(false);
            arm_r.gameObject.SetActive(false);
        }
    }

    public void ShowDefaultHip()
    {
        if (!jeans_hip.activeSelf)
        {
            jeans_hip.SetActive(true);
            jeans_l.SetActive(true);
            jeans_r.SetActive(true);
        }
    }

    public void HideDefaultHip()
    {
        if (jeans_hip.activeSelf)
        {
            jeans_hip.SetActive(false);
            jeans_l.SetActive(false);
            jeans_r.SetActive(false);
        }
    }

    public void ShowCommonHip()
    {
        if (!hipAsset.gameObject.activeSelf)
        {
            hipAsset.gameObject.SetActive(true);
        }
    }

    public void ShowCommonDressHip()
    {
        if (!dresshipAsset.gameObject.activeSelf)
        {
            dresshipAsset.gameObject.SetActive(true);
        }
    }

    public void HideCommonDressHip()
    {
        if (dresshipAsset.gameObject.activeSelf)
        {
            dresshipAsset.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Takes the hip overlays and forelegs down with the hip slot, but only when the hip slot was
    /// active.
    /// </summary>
    public void HideCommonHip()
    {
        if (hipAsset.gameObject.activeSelf)
        {
            hipAsset.gameObject.SetActive(false);
            hip_l.gameObject.SetActive(false);
            hip_r.gameObject.SetActive(false);
            foreleg_l.gameObject.SetActive(false);
            foreleg_r.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Brings back the T-shirt and jeans. It does not touch the separate top or hip assets.
    /// </summary>
    public void ShowDefaultDress()
    {
        HideCommonDressCloth();
        HideCommonDressHip();

        ShowDefaultCloth();
        ShowDefaultHip();
    }

    /// <summary>
    /// Swaps the default T-shirt and jeans for the dress halves. The separate top and hip pieces
    /// are hidden by ChangeDress, not here.
    /// </summary>
    public void ShowCommonDress()
    {
        ShowCommonDressCloth();
        ShowCommonDressHip();

        HideDefaultCloth();
        HideDefaultHip();
    }

    /// <summary>
    /// Guarded by the left shoe's active flag alone, so the other three objects are expected to
    /// stay in step with it.
    /// </summary>
    public void ShowDefaultShoes()
    {
        if (!shoes_l.gameObject.activeSelf)
        {
            foot_l_d.SetActive(true);
            foot_r_d.SetActive(true);

            shoes_l.gameObject.SetActive(true);
            shoes_r.gameObject.SetActive(true);
        }
    }

    public void HideDefaultShoes()
    {
        if (shoes_l.gameObject.activeSelf)
        {
            foot_l_d.SetActive(false);
            foot_r_d.SetActive(false);

            shoes_l.gameObject.SetActive(false);
            shoes_r.gameObject.SetActive(false);
        }
    }

    public void ShowCommonShoes()
    {
        if (!shoes_lAsset.gameObject.activeSelf)
        {
            foot_l_c.SetActive(true);
            foot_r_c.SetActive(true);

            shoes_lAsset.gameObject.SetActive(true);
            shoes_rAsset.gameObject.SetActive(true);
        }
    }

    public void HideCommonShoes()
    {
        if (shoes_lAsset.gameObject.activeSelf)
        {
            foot_l_c.SetActive(false);
            foot_r_c.SetActive(false);

            shoes_lAsset.gameObject.SetActive(false);
            shoes_rAsset.gameObject.SetActive(false);
        }
    }

    public void ShowCommonCloth()
    {
        if (!clothTshirtAsset.gameObject.activeSelf)
        {
            clothTshirtAsset.gameObject.SetActive(true);
        }
    }

    public void HideCommonCloth()
    {
        if (clothTshirtAsset.gameObject.activeSelf)
        {
            clothTshirtAsset.gameObject.SetActive(false);
            arm_Tshirt_l.gameObject.SetActive(false);
            arm_Tshirt_r.gameObject.SetActive(false);
        }
    }

    public Vector3 ChangeCloth(int clothId)
    {
        // Leaving dress mode hides both dress halves and re-applies the stored hip id so the lower
        // body is not left bare. _isDress is cleared first, so that ChangeHip call does not run
        // its own leave-dress step and call back into ChangeCloth.
        if (_isDress) 
        {
            _isDress = false;
            HideCommonDressCloth();
            HideCommonDressHip();
            ChangeHip(_hipId);
        }

        // Stored before branching, so a choice of 0 is remembered too.
        _clothId = clothId;
        if (clothId != 0)
        {
            HideDefaultCloth();

            ShowCommonCloth();

            _clothId = clothId;
            string streamingPath = CommonDef.getSteamingAssetsPath();

            // For clothId 7, this checks for Stage3/cloth_top/arm_l_07.png under the streaming
            // assets path. If the file exists, the left sleeve overlay is shown with that relative
            // url; otherwise it is hidden.
            if (IsFileExists(streamingPath + "Stage3/cloth_top/arm_l_" + _clothId.ToString("D2") + ".png"))
            {
                arm_Tshirt_l.gameObject.SetActive(true);
                arm_Tshirt_l.url = "Stage3/cloth_top/arm_l_" + _clothId.ToString("D2") + ".png";
            }
            else
            {
                if (arm_Tshirt_l.gameObject.activeSelf)
                {
                    arm_Tshirt_l.gameObject.SetActive(false);
                }
            }


            if (IsFileExists(streamingPath + "Stage3/cloth_top/arm_r_" + _clothId.ToString("D2") + ".png"))
            {
                arm_Tshirt_r.gameObject.SetActive(true);
                arm_Tshirt_r.url = "Stage3/cloth_top/arm_r_" + _clothId.ToString("D2") + ".png";
            }
            else
            {
                if (arm_Tshirt_r.gameObject.activeSelf)
                {
                    arm_Tshirt_r.gameObject.SetActive(false);
                }
            }
            clothTshirtAsset.url = "Stage3/cloth_top/cloth_top_" + _clothId.ToString("D2") + ".png";
        }
        else 
        {
            ShowDefaultCloth();
            HideCommonCloth();
        }

        // Returns the top slot's position even when id 0 shows the default T-shirt.
        return clothTshirtAsset.transform.position;
    }

    public Vector3 ChangeHip(int hipId)
    {
        // Mirror of ChangeCloth: leaving dress mode restores the stored top through ChangeCloth,
        // which sees _isDress already false.
        if (_isDress) {
            _isDress = false;
            HideCommonDressCloth();
            HideCommonDressHip();
            ChangeCloth(_clothId);
            dresshipAsset.gameObject.SetActive(false);
        }

        _hipId = hipId;

        if (_hipId != 0)
        {
            ShowCommonHip();
            HideDefaultHip();

            string streamingPath = CommonDef.getSteamingAssetsPath();

            if (IsFileExists(streamingPath + "Stage3/hip_l/hip_l_" + _hipId.ToString("D2") + ".png"))
            {
                hip_l.gameObject.SetActive(true);
                hip_l.url = "Stage3/hip_l/hip_l_" + _hipId.ToString("D2") + ".png";
            }
            else
            {
                if (hip_l.gameObject.activeSelf)
                {
                    hip_l.gameObject.SetActive(false);
                }
            }


            if (IsFileExists(streamingPath + "Stage3/hip_r/hip_r_" + _hipId.ToString("D2") + ".png"))
            {
                hip_r.gameObject.SetActive(true);
                hip_r.url = "Stage3/hip_r/hip_r_" + _hipId.ToString("D2") + ".png";
            }
            else
            {
                if (hip_r.gameObject.activeSelf)
                {
                    hip_r.gameObject.SetActive(false);
                }
            }

            // The leg overlays use the hip_lf_ and hip_rf_ names in the hip_foreleg folder, keyed
            // by the same hip id.
            if (IsFileExists(streamingPath + "Stage3/hip_foreleg/hip_lf_" + _hipId.ToString("D2") + ".png"))
            {
                foreleg_l.gameObject.SetActive(true);
                foreleg_l.url = "Stage3/hip_foreleg/hip_lf_" + _hipId.ToString("D2") + ".png";
            }
            else
            {
                if (foreleg_l.gameObject.activeSelf)
                {
                    foreleg_l.gameObject.SetActive(false);
                }
            }


            if (IsFileExists(streamingPath + "Stage3/hip_foreleg/hip_rf_" + _hipId.ToString("D2") + ".png"))
            {
                foreleg_r.gameObject.SetActive(true);
                foreleg_r.url = "Stage3/hip_foreleg/hip_rf_" + _hipId.ToString("D2") + ".png";
            }
            else
            {
                if (foreleg_r.gameObject.activeSelf)
                {
                    foreleg_r.gameObject.SetActive(false);
                }
            }

            hipAsset.url = "Stage3/cloth_hip/cloth_hip_" + _hipId.ToString("D2") + ".png";
        }
        else 
        {
            HideCommonHip();
            ShowDefaultHip();
        }

        return hipAsset.transform.position;

    }

    /// <summary>
    /// Hides every separate top and hip piece, overlays included, without checking active flags,
    /// unlike the guarded Hide helpers.
    /// </summary>
    private void HideDressDoNotNeed()
    {
        arm_l.gameObject.SetActive(false);
        arm_r.gameObject.SetActive(false);
        arm_Tshirt_l.gameObject.SetActive(false);
        arm_Tshirt_r.gameObject.SetActive(false);

        hipAsset.gameObject.SetActive(false);
        hip_l.gameObject.SetActive(false);
        hip_r.gameObject.SetActive(false);
        foreleg_l.gameObject.SetActive(false);
        foreleg_r.gameObject.SetActive(false);

        clothTshirtAsset.gameObject.SetActive(false);
    }

    public Vector3 ChangeDress(int dressId)
    {
        _dressId = dressId;
        // The separate pieces are cleared only on the switch into dress mode; repeated dress
        // changes skip this.
        if (!_isDress)
        {
            _isDress = true;
            HideDressDoNotNeed();
        }

        // With id 0 the T-shirt and jeans come back, but _isDress stays true. A later ChangeCloth
        // or ChangeHip therefore still runs its leave-dress step.
        if (_dressId != 0)
        {
            ShowCommonDress();

            string streamingPath = CommonDef.getSteamingAssetsPath();

            Debug.Log("streamingpath: " + streamingPath + "Stage3/dress_top/dress_l_" + _dressId.ToString("D2") + ".png");
            Debug.Log("isExists: " + IsFileExists(streamingPath + "Stage3/dress_top/dress_l_" + _dressId.ToString("D2") + ".png"));
            if (IsFileExists(streamingPath + "Stage3/dress_top/dress_l_" + _dressId.ToString("D2") + ".png"))
            {
                arm_l.gameObject.SetActive(true);
                arm_l.url = "Stage3/dress_top/dress_l_" + _dressId.ToString("D2") + ".png";
            }
            else
            {
                if (arm_l.gameObject.activeSelf)
                {
                    arm_l.gameObject.SetActive(false);
                }
            }

            Debug.Log("streamingpath: " + streamingPath + "Stage3/dress_top/dress_r_" + _dressId.ToString("D2") + ".png");
            if (IsFileExists(streamingPath + "Stage3/dress_top/dress_r_" + _dressId.ToString("D2") + ".png"))
            {
                arm_r.gameObject.SetActive(true);
                arm_r.url = "Stage3/dress_top/dress_r_" + _dressId.ToString("D2") + ".png";
            }
            else
            {
                if (arm_r.gameObject.activeSelf)
                {
                    arm_r.gameObject.SetActive(false);
                }
            }


            // Both halves share one id, so id 3 loads dress_top_03.png and dress_hip_03.png.
            clothAsset.url = "Stage3/dress_top/dress_top_" + _dressId.ToString("D2") + ".png";
            dresshipAsset.url = "Stage3/dress_hip/dress_hip_" + _dressId.ToString("D2") + ".png";  
        }
        else
        {
            ShowDefaultDress();
        }



        return clothAsset.transform.position;
    }
    /// <summary>
    /// The url is built as hair_0 followed by the raw id, not two-digit formatting. So id 4 gives
    /// hair_04.png and id 12 gives hair_012.png.
    /// </summary>
    public Vector3 ChangeHair(int hairId)
    {
        _hairId = hairId;
        if (_hairId != 0)
        {
            // The switch to the dynamic hair happens only while the default hair is showing;
            // otherwise only the url changes.
            if (hair_q.activeSelf)
            {
                HideDefaultHair();
                hairAsset.gameObject.SetActive(true);
            }
            hairAsset.url = "Stage3/hair/hair_0" + _hairId + ".png";
        }
        else
        {

            if (hairAsset.gameObject.activeSelf)
            {
                hairAsset.gameObject.SetActive(false);
            }

            if (!hair_q.activeSelf)
            {
                ShowDefaultHair();
            }
        }

        return hairAsset.transform.position;
    }

    public void HideDefaultHair()
    {

        hair_q.SetActive(false);
        hair_q_0.SetActive(false);
        hair2.SetActive(false);
        hair_blow.SetActive(false);
    }

    public void ShowDefaultHair()
    {
        hair_q.SetActive(true);
        hair_q_0.SetActive(true);
        hair2.SetActive(true);
        hair_blow.SetActive(true);
    }

    /// <summary>
    /// Both feet load the same png. Switching also swaps the foot sprites, showing the foot_*_c
    /// pair and hiding the foot_*_d pair, and the reverse for id 0.
    /// </summary>
    public Vector3 ChangeShoes(int shoesId)
    {
        _shoesId = shoesId;
        if (_shoesId != 0)
        {
            ShowCommonShoes();
            HideDefaultShoes();
            shoes_lAsset.url = "Stage3/shoes/shoes_" + _shoesId.ToString("D2") + ".png";
            shoes_rAsset.url = "Stage3/shoes/shoes_" + _shoesId.ToString("D2") + ".png";
        }
        else 
        {
            HideCommonShoes();
            ShowDefaultShoes();
        }
        return shoes_lAsset.transform.position;
    }

    public Vector3 ChangeNecklace(int necklaceId)
    {
        _necklaceId = necklaceId;
        if (_necklaceId != 0)
        {
            necklace_Asset.gameObject.SetActive(true);
            necklace_Asset.url = "Stage3/neck/necklace_" + _necklaceId.ToString("D2") + ".png";
        }
        else
        {
            necklace_Asset.gameObject.SetActive(false);
        }
        return necklace_Asset.transform.position;
    }

    public void ShowDefaultEarring()
    {
        earring_l.SetActive(true);
        earring_r.SetActive(true);
        earring_l_Asset.gameObject.SetActive(false);
        earring_r_Asset.gameObject.SetActive(false);
    }

    public void ShowCommonEarring()
    {
        earring_l.SetActive(false);
        earring_r.SetActive(false);
        earring_l_Asset.gameObject.SetActive(true);
        earring_r_Asset.gameObject.SetActive(true);
    }

    /// <summary>
    /// Swaps to the dynamic earrings only while the default left earring is visible, and both sides
    /// load the same image. Id 0 restores the defaults unconditionally.
    /// </summary>
    public Vector3 ChangeEarring(int earringId) 
    {
        _earringId = earringId;
        if (_earringId != 0)
        {
            if (earring_l.activeSelf) 
            {
                ShowCommonEarring();
            }
            earring_l_Asset.url = "Stage3/earr/earring_" + _earringId.ToString("D2") + ".png";
            earring_r_Asset.url = "Stage3/earr/earring_" + _earringId.ToString("D2") + ".png";
        }
        else 
        {
            ShowDefaultEarring();
        }

        return earring_l_Asset.transform.position;
    }

    /// <summary>
    /// Each id goes under its own kylie: key, and _isDress is stored as 1 or 0.
    /// </summary>
    public void Save() 
    {
        PlayerPrefs.SetInt("kylie:_clothId", _clothId);
        PlayerPrefs.SetInt("kylie:_hipId", _hipId);
        PlayerPrefs.SetInt("kylie:_dressId", _dressId);
        PlayerPrefs.SetInt("kylie:_hairId", _hairId);
        PlayerPrefs.SetInt("kylie:_earringId", _earringId);
        PlayerPrefs.SetInt("kylie:_necklaceId", _necklaceId);
        PlayerPrefs.SetInt("kylie:_shoesId", _shoesId);
        PlayerPrefs.SetInt("kylie:_isDress", _isDress ? 1 : 0);
    }

    /// <summary>
    /// Keys not yet saved read as 0, which gives the default look. Only fields change here, so
    /// UpdateKylie must follow to update the scene.
    /// </summary>
    public void Load() 
    {
        _clothId = PlayerPrefs.GetInt("kylie:_clothId", 0);
        _hipId = PlayerPrefs.GetInt("kylie:_hipId", 0);
        _dressId = PlayerPrefs.GetInt("kylie:_dressId", 0);
        _hairId = PlayerPrefs.GetInt("kylie:_hairId", 0);
        _earringId = PlayerPrefs.GetInt("kylie:_earringId", 0);
        _necklaceId = PlayerPrefs.GetInt("kylie:_necklaceId", 0);
        _shoesId = PlayerPrefs.GetInt("kylie:_shoesId", 0);
        _isDress = PlayerPrefs.GetInt("kylie:_isDress") == 1;
    }

    /// <summary>
    /// Clears only the cloth, hip, dress and hair ids. Earring, necklace, shoes and _isDress keep
    /// their values, and nothing visible changes until UpdateKylie runs.
    /// </summary>
    public void Reset() 
    {
        _clothId = 0;
        _hipId = 0;
        _dressId = 0;
        _hairId = 0;
    }

    /// <summary>
    /// Rebuilds the visible outfit from stored ids, for example after Load. Dress mode and separate
    /// top and hip are mutually exclusive, so only one branch is applied, after clearing what the
    /// other mode may still show.
    /// </summary>
    public void UpdateKylie() 
    {
        // Hair 0 is handled here because ChangeHair(0) shows the default hair only when hair_q is
        // inactive; this path always shows all four pieces.
        if (_hairId == 0)
        {
            ShowDefaultHair();
            hairAsset.gameObject.SetActive(false);
        }
        else
        {
            ChangeHair(_hairId);
        }

        if (_isDress)
        {
            // Needed because ChangeDress clears the separate pieces only when _isDress goes from
            // false to true. After Load, _isDress is already true, so that step would be skipped.
            HideDressDoNotNeed();
            ChangeDress(_dressId);
        }
        else
        {
            // With _isDress false, ChangeCloth and ChangeHip skip their dress cleanup, so the
            // dress halves are hidden here first.
            HideCommonDressCloth();
            HideCommonDressHip();
            ChangeCloth(_clothId);
            ChangeHip(_hipId);
        }

        ChangeNecklace(_necklaceId);
        ChangeEarring(_earringId);
        ChangeShoes(_shoesId);


    }
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
