/*
 * Plays text stages found under textRoot named sequence_stage, such as intro_1 and intro_2. After
 * an initial wait, each stage is shown for its TextTicker time plus extraTime, destroyed, and the
 * next number is tried. When the intro stages run out, a random character appears as a button.
 * Clicking it switches to the intro_post stages. When those end, the character is saved, its
 * filename stored in PlayerPrefs, and the overworld loaded.
 */
using UnityEngine;
using System.Collections;

using Urverden;
using Urverden.Data;

public class Director_intro_interbeing : MonoBehaviour
{
    private Transform currentStage;
    private Transform nextStage;

    public Transform textRoot;

    // How long to wait between each transition
    public float waitBeforeStarting = 8.0f;
    public float extraTime = 2.0f;

    public int introStage = 1;

    private bool chooseAvatar = false;
    private CharacterData character;

    private string sequenceName = "intro";

    private void Start()
    {
        StartCoroutine(DoWait());
    }

    private IEnumerator DoWait()
    {
        yield return new WaitForSeconds(waitBeforeStarting);
        Done();
    }

    private IEnumerator DoScript()
    {
        currentStage.gameObject.SetActiveRecursively(true);

        // Grab ticker
        TextTicker ticker = currentStage.gameObject.GetComponent<TextTicker>();

        // Wait until ticker is done, plus a few extra seconds
        yield return new WaitForSeconds(ticker.TotalTime + extraTime);

        // Remove current GO
        Destroy(currentStage.gameObject);

        // Next!
        introStage += 1;
        Done();
    }

    /// <summary>
    /// The only step function: a missing stage name decides between character choice and starting
    /// the game.
    /// </summary>
    private void Done()
    {
        currentStage = textRoot.Find(sequenceName + "_" + introStage);

        if (currentStage != null)
        {
            StartCoroutine(DoScript());
        }
        else if (sequenceName == "intro")
        {
            OnCharSelect();
        }
        else
        {
            // goto next scene
            OnStartGame();
        }
    }

    private void OnStartGame()
    {
        character.SaveToFile(character.filename);

        PlayerPrefs.SetString("characterFile", character.filename);

        Application.LoadLevel("991_urverden_overworld");
    }

    private void OnCharSelect()
    {
        character = CreateChar();

        chooseAvatar = true;
    }

    private void OnGUI()
    {
        if (chooseAvatar)
        {
            if (GUI.Button(new Rect(100, 100, 200, 200),
                new GUIContent(character.name)))
            {
                chooseAvatar = false;
                sequenceName = "intro_post";
                // Resetting to 1 restarts the numbering for the intro_post stages.
                introStage = 1;
                Done();
            }
        }
    }

    /// <summary>
    /// Builds the name from a random male first name in cultures_base.json plus a generated
    /// surname.
    /// </summary>
    private CharacterData CreateChar()
    {
        CharacterData character = new CharacterData();

        Culture culture = Culture.fromFile("cultures_base.json");
        character.name = string.Format("{0} {1}",
                                       culture.male[Random.Range(0, culture.male.Count)],
                                       culture.createSurname());

        return character;
    }
}
