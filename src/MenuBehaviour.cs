/*
 * Drives the title screen: language choice, a main menu with localized labels, the settings and
 * credits panels, and starting or resuming play. playGame deletes the save file, clears the cached
 * GameState and calls DialogueModel.deleteInstance before loadGame. getInstance then builds a
 * fresh state, and play opens in the default room. loadGame on its own resumes in whatever room
 * the saved state holds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;
using UnityEngine.SceneManagement;

public class MenuBehaviour : MonoBehaviour
{
    public GameObject mainMenu;
    public GameObject languageSelect;
    public GameObject settingsDialog;
    public GameObject creditsDialog;
    // Start is called before the first frame update
    void Start()
    {
        // With the default of 1, Start changes nothing. Only a stored 0 shows the main menu at
        // once, and the value is set back to 1 so the next Start does not.
        if (PlayerPrefs.GetInt("isFirstLoad", 1) == 0)
        {
            showMainMenu();
            PlayerPrefs.SetInt("isFirstLoad", 1);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void onLanguageSelected(int index)
    {
        // Any index other than 0 selects Japanese; TextUtils.getText reads this key to choose its
        // table.
        PlayerPrefs.SetString("lang", index == 0 ? "en" : "jp");
        showMainMenu();
    }

    public void playGame()
    {
        string path = "save.dat";
        path = Application.persistentDataPath + "/" + path;

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        // This must come after the file is deleted: getInstance then finds no file and builds a
        // default state whose currentRoom is Bedroom.
        GameState.deleteInstance();
        DialogueModel.deleteInstance();
        loadGame();
    }

    public void loadGame()
    {
        // Loads the saved room singly, replacing the menu, then adds GameScene on top.
        SceneManager.LoadScene(GameState.getInstance().currentRoom);
        SceneManager.LoadScene("GameScene", LoadSceneMode.Additive);
    }

    public void showSettings()
    {
        settingsDialog.SetActive(true);
    }

    public void hideSettings()
    {
        settingsDialog.SetActive(false);
    }

    public void showCredits()
    {
        creditsDialog.SetActive(true);
    }

    public void hideCredits()
    {
        creditsDialog.SetActive(false);
    }

    public void exit()
    {
        Application.Quit();
    }

    private void showMainMenu()
    {
        mainMenu.SetActive(true);
        languageSelect.SetActive(false);
        //set title
        TextMeshProUGUI title = mainMenu.transform.Find("Title").GetComponent<TextMeshProUGUI>();
        // getText reads the lang preference, so onLanguageSelected stores it before calling this
        // method.
        title.text = TextUtils.getText("kilis_treasure");

        TextMeshProUGUI start = mainMenu.transform.Find("Start/Start").GetComponent<TextMeshProUGUI>();
        start.text = TextUtils.getText("start");

        string path = "save.dat";
        path = Application.persistentDataPath + "/" + path;
        if (File.Exists(path))
        {
            TextMeshProUGUI load = mainMenu.transform.Find("Start/Load").GetComponent<TextMeshProUGUI>();
            load.text = TextUtils.getText("load");
        }
        else//no save file found: hide load button
        {
            mainMenu.transform.Find("Start/Load").gameObject.SetActive(false);
        }

    }

    
}
