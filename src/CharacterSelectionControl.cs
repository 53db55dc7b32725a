/*
 * Runs a horizontal character carousel over the CharacterPotential and ObjectColorControl
 * children, which must line up index for index. selectCharacterNumber counts from 1, while
 * SelectCharacterNumber exposes it counting from 0. A left or right slide moves the carousel one
 * step in a timed coroutine, swaps the highlighted child and reloads the attribute panel. On
 * start, a coroutine waits 0.1 s, centres the carousel on the child matching the saved selection
 * and loads that child's attributes.
 */
using Assets.Scripts.SoundEffects;
using System.Collections;
using UnityEngine;


public class CharacterSelectionControl : MonoBehaviour
{
    private int selectCharacterNumber=1;
    int characterNumber;
    [SerializeField] float speed;
    [SerializeField] float time;
    ObjectColorControl[] charactersColorControl;
    CharacterPotential[] characterPotentialCollection;
    [SerializeField] CharacterAttributesControlSystem characterAttributesShowControl;

    public int SelectCharacterNumber
    {
        get
        {
            // Converts to a 0-based index: an internal value of 3 returns 2.
            return selectCharacterNumber-1;
        }
    }

    protected void Start()
    {
        charactersColorControl = GetComponentsInChildren<ObjectColorControl>();
        characterPotentialCollection = GetComponentsInChildren<CharacterPotential>();
        characterNumber=characterPotentialCollection.Length;
        StartCoroutine(WaitLoadfile());
      
    }


    public void RightSlide()
    {
        // With 4 characters the internal number runs from 1 to 4, so a right slide at 4 does
        // nothing.
        if (selectCharacterNumber < characterNumber)
        {            
            StartCoroutine(Slide(new Vector3(-1, 0, 0)));
            // Before the increment, the internal number is the next child's 0-based index, and the
            // number minus 1 is the current child's.
            charactersColorControl[selectCharacterNumber].ToPerform();            
            charactersColorControl[selectCharacterNumber - 1].BackStage();
            selectCharacterNumber++;
            characterAttributesShowControl.LoadCharacterAttributes(characterPotentialCollection[SelectCharacterNumber]);
        }
    }


    public void LeftSlide()
    {
        if (selectCharacterNumber > 1)
        {            
            StartCoroutine(Slide(new Vector3(1, 0, 0)));
            charactersColorControl[selectCharacterNumber - 1].BackStage();
            // The number minus 2 is the previous child's 0-based index. For example, at number 3
            // child 2 goes backstage and child 1 performs.
            charactersColorControl[selectCharacterNumber - 2].ToPerform();
            selectCharacterNumber--;
            characterAttributesShowControl.LoadCharacterAttributes(characterPotentialCollection[SelectCharacterNumber]);
        }
    }


    IEnumerator Slide(Vector3 direction)
    {
        CharacterSelectSoundEffects.Instance.PlaySwoosh();
        float timer = 0;
        // Each physics step adds fixedDeltaTime and moves by speed×fixedDeltaTime, so the total
        // distance comes to roughly speed×time.
        while (timer <= time)
        {
            timer += Time.fixedDeltaTime;
            transform.Translate(direction * Time.fixedDeltaTime * speed);
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator WaitLoadfile()
    {
        // CharacterNamKey stays null until each CharacterPotential's Start has run, and the
        // comparison below happens 0.1 s after this Start.
        yield return new WaitForSeconds(0.1f);

        int charNum = 0;
        // If no key matches, selectCharacterNumber keeps its current value, which is 1 at first,
        // so the first character is shown.
        while(charNum < characterNumber)
        {
            if (characterPotentialCollection[charNum].CharacterNamKey == GarnoLin.Infinity.Utilities.CharacterState.Instance.SelectedCharacterKey)
            {
                //NOTE: the select character number starts from 1, not 0
                selectCharacterNumber = charNum+1;
                break;
            }
            charNum++;
        }
        // Moves the carousel to the negated world x of the chosen child, keeping y and setting z
        // to 7.5.
        transform.position = new Vector3(-charactersColorControl[selectCharacterNumber - 1].transform.position.x,transform.position.y, 7.5f);
        charactersColorControl[selectCharacterNumber-1].ToPerform();
        characterAttributesShowControl.LoadCharacterAttributes(characterPotentialCollection[SelectCharacterNumber]);
    }

}
