using UnityEngine;
using TMPro;

public class TextAssetBehaviour : MonoBehaviour
{
    public TMP_FontAsset enAsset;
    public TMP_FontAsset jpAsset;
    // Start is called before the first frame update
    void Start()
    {
        // Inactive children are included so hidden panels get the right font before they are
        // shown.
        TextMeshProUGUI[] textComps = GetComponentsInChildren<TextMeshProUGUI>(true); //get all inactive components too
        // Anything other than jp uses the English font, in line with TextUtils.getText.
        bool isJapanese = PlayerPrefs.GetString("lang", "en") == "jp";
        foreach (TextMeshProUGUI txt in textComps) 
        {
            applyFont(txt, isJapanese);
        }
}

    // Update is called once per frame
    void Update()
    {
        
    }

    public void applyFont(TextMeshProUGUI asset, bool isJapanese)
    {
        if (isJapanese)
        {
            asset.font = jpAsset;
        }
        else
        {
            asset.font = enAsset;
        }
    }
}
