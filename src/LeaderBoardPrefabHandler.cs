/*
 * Fills one leaderboard row with the rank, the name, the wins and win:loss texts, a highlighted
 * background when the row is the locally stored userId, a cup for ranks 1 to 3, and a profile
 * picture fetched by a coroutine. A new UpdateDetails call can stop the fetch still running. Each
 * finished fetch first destroys the sprite and texture loaded before, so a reused row does not
 * keep old textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LeaderBoardItems
{
    public int userId;
    public string profilePicUrl;
    public int rank;
    public string playerName;
    public int wins;
    public int lose;
    public double ratios;
}

public class LeaderBoardPrefabHandler : MonoBehaviour
{

    #region WIDGET POINTERS
    [SerializeField]
    private Text _rank;

    [SerializeField]
    private Image _profilePic;

    [SerializeField]
    private Text _playerName;

    [SerializeField]
    private Image _cup;

    [SerializeField]
    private Text _wins;

    [SerializeField]
    private Text _ratio;

    [SerializeField]
    private Image _layout;

    #endregion
    #region SPRITES
    [SerializeField]
    private List<Sprite> _cupSprite;

    [SerializeField]
    private List<Sprite> _layoutSprite;

    [SerializeField]
    private Sprite _defaultProfileSprite;
    #endregion

    private bool IsCoroutineRunnning;
    private Coroutine _cInstance;
    private Sprite _loadedPic;



    public void UpdateDetails(int pUserid ,int pRank,string pPlayerName,int pWins,int pLose,double pRatio,string pProfilePicUrl)
    {
        _rank.text = pRank.ToString();
        _playerName.text = pPlayerName;
        _wins.text = "Wins " + pWins.ToString();
        // Shows raw counts, so 7 wins and 3 losses print as 7:3.
        _ratio.text = pWins.ToString() + ":" + pLose.ToString();
        // Stops a fetch still in flight so that a late result cannot overwrite the newer row.
        if (IsCoroutineRunnning)
        {
            StopCoroutine(_cInstance);
        }
        _cInstance = StartCoroutine(c_updateProfilePic(pProfilePicUrl));

        // Index 1 of _layoutSprite marks the local player's own row, and index 0 marks every other
        // row.
        if(pUserid==PlayerPrefs.GetInt("userId"))
        {
            _layout.sprite = _layoutSprite[1];
        }
        else
        {
            _layout.sprite = _layoutSprite[0];
        }

        // Ranks 1 to 3 map to cup sprites 0 to 2, so rank 2 uses _cupSprite[1]; any other rank
        // hides the cup by setting its alpha to zero.
        if (pRank<=3)
        {
            _cup.sprite = _cupSprite[pRank-1];
            _cup.color = Color.white;
        }
        else
        {
            Color c = new Color();
            c.a = 0;
            _cup.color = c;
        }
    }

    private IEnumerator c_updateProfilePic(string pProfilePicUrl)
    {
        IsCoroutineRunnning = true;

        UnityWebRequest www = UnityWebRequestTexture.GetTexture(pProfilePicUrl);
        yield return www.SendWebRequest();

        // The picture loaded for this row before, with its texture, is released.
        if (_loadedPic != null)
        {
            Destroy(_loadedPic.texture);
            Destroy(_loadedPic);
        }
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            _profilePic.sprite = _defaultProfileSprite;
        }
        else
        {
            Texture2D tex = ((DownloadHandlerTexture)www.downloadHandler).texture;

            // Uses a (0,0) pivot and 128 pixels per unit; the sprite is kept in _loadedPic so that
            // the next fetch can destroy it.
            _profilePic.sprite = _loadedPic = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0), 128.0f);

            IsCoroutineRunnning = false;
        }
        // Releases the request's native resources once its result has been used.
        www.Dispose();
    }
}
