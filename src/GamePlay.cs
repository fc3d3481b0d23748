/*
 * Shows messages on a 23-character ticker that scrolls one character at a time, plays scripted
 * chains of these messages, and reacts to destroyed buildings. A chain starts with BensonSequence,
 * which sets messageCounter and calls Benson at once. Benson maps the counter to a line, a wait in
 * seconds and the next counter, then passes the line to BensonText, which pads it and arms
 * scrolling. Update moves the ticker through ShiftBensonText and, once the wait has passed, calls
 * Benson again until a step sets the counter to 0. A messagePhase timer starts two chains, and
 * UFOAttackAfterBuildingShot counts destroyed buildings to trigger attacks or a one-time reward.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using TMPro;

public class GamePlay : MonoBehaviour
{
    /// <summary>
    /// True while a line is still scrolling onto the ticker. ShiftBensonText clears it after the
    /// last padded character, and the phase-1 check in Update waits for it to be false.
    /// </summary>
    public bool processingMessage = false;
    float letterBeginTime;
    /// <summary>
    /// Seconds since the last character was shifted in. It is reset to 0 rather than reduced, so at
    /// most one character is added per frame.
    /// </summary>
    float timeDiff;
    /// <summary>
    /// Index of the next character of textDisplay to shift in; BensonText resets it to 0.
    /// </summary>
    int letterCounter;
    /// <summary>
    /// Supplies the per-character delay, and receives the plain text of each line after four
    /// characters have scrolled.
    /// </summary>
    public BensonAudioGenerator bensonAudio;
    /// <summary>
    /// Static, so the current line and its padded form are shared by every GamePlay instance. text
    /// holds the unpadded line that is handed to the audio generator, and textDisplay holds what is
    /// fed to the ticker.
    /// </summary>
    static string text = "";
    static string textDisplay = "";
    /// <summary>
    /// Width of the ticker in characters. ShiftBensonText trims the display to it, and BensonText
    /// centres lines within it.
    /// </summary>
    int bensonTextLength = 23;
    public Text bensonText;
    /// <summary>
    /// Step of the running chain. 0 means idle, a positive value is the next case Benson will play,
    /// and a negative value counts one-off messages down to idle, one step per finished line.
    /// </summary>
    public int messageCounter;
    /// <summary>
    /// Whole seconds from the start of the current line until Benson runs the next step. This time
    /// includes the time the line spends scrolling.
    /// </summary>
    int waitTime;
    /// <summary>
    /// Seconds since the current step began; Update resets it when it calls Benson.
    /// </summary>
    float messageTimeDiff;
    /// <summary>
    /// Only phases 1 and 3 act in Update. Each starts a chain once and then moves to the next,
    /// even-numbered phase, which does nothing.
    /// </summary>
    public int messagePhase;
    /// <summary>
    /// Seconds spent in the current phase; SetMessagePhase resets it.
    /// </summary>
    float messagePhaseTimeDiff;
    /// <summary>
    /// Player credits. The credit-balance lines read this value when they are built, so they show
    /// the balance at that moment.
    /// </summary>
    public int creditValue;
    public KeyboardControl keyboardControlScript;
    public CreateStreets createStreetsScript;
    /// <summary>
    /// Set once the reward for destroying the buildings has been placed. After that, further
    /// mechanoid building losses neither award it again nor trigger a mechanoid attack.
    /// </summary>
    bool rewardApplied = false;
    /// <summary>
    /// Set true by case 131 and false by case 142, through StartNovadrive.
    /// </summary>
    public bool novadriveStarted = false;
    /// <summary>
    /// Resets the message state and looks up the collaborating scripts. GameObject.Find returns
    /// null if no object named BensonText exists, and the GetComponent call then throws.
    /// </summary>
    private void Start()
    {
        creditValue = 9000;
        messagePhase = 0;
        messageCounter = 0;
        processingMessage = false;
        novadriveStarted = false;
        keyboardControlScript = FindObjectOfType<KeyboardControl>();
        createStreetsScript = FindObjectOfType<CreateStreets>();
        bensonText = GameObject.Find("BensonText").GetComponent<Text>();
        bensonAudio = FindObjectOfType<BensonAudioGenerator>();

    }


    /// <summary>
    /// Runs three independent timers each frame: the phase timer that may start a chain, the
    /// per-character scroll timer, and the step timer that advances the chain. A chain started by
    /// the phase timer has its first line armed before the scroll step runs in the same frame.
    /// </summary>
    void Update()
    {
        switch (messagePhase)
        {
            case 1:
                messagePhaseTimeDiff += Time.deltaTime;
                // Phase 1 waits at least 15 seconds, and then for a frame with no line scrolling,
                // no UFO and no collapsing building, before starting the chain at 49. Moving to
                // phase 2 stops this check from firing again.
                if (messagePhaseTimeDiff > 15 && !processingMessage && keyboardControlScript.UFO == null && keyboardControlScript.collapsingBuilding == null)
                {
                    BensonSequence(49);
                    messagePhase++;
                }
                break;
            case 3:
                // Phase 3 needs only 5 seconds, with no other condition, before it starts the
                // chain at 56.
                messagePhaseTimeDiff += Time.deltaTime;
                if (messagePhaseTimeDiff > 5)
                {
                    BensonSequence(56);
                    messagePhase++;
                }
                break;
            default:
                break;
        }
        // Adds one character every bensonLetterTime seconds. Because timeDiff is reset to 0 rather
        // than reduced, a frame slower than the letter time still adds only one character, so
        // scrolling slows down with the frame rate.
        if (processingMessage)
        {
            timeDiff += Time.deltaTime;
            if (timeDiff > bensonAudio.bensonLetterTime)
            {
                ShiftBensonText();
                timeDiff = 0;
            }
        }
        // Any nonzero counter, including a negative one, keeps the step timer running. A negative
        // counter matches no case in Benson, so each such step shows a blank line.
        if (messageCounter != 0)
        {
            messageTimeDiff += Time.deltaTime;
            // Compared against whole seconds. For example, with waitTime 3 the next step runs on
            // the first frame more than 3 seconds after the line started. If the line is still
            // scrolling then, the new line starts scrolling in after whatever has already
            // appeared.
            if (messageTimeDiff > waitTime)
            {
                messageTimeDiff = 0;
                Benson();
            }
        }
    }

    /// <summary>
    /// Scrolls the ticker left by one character. Once the display has reached the 23-character
    /// width, the first character is dropped before the next one from textDisplay is appended. For
    /// example, a full window "ABCDEFGHIJKLMNOPQRSTUVW" with next character "X" becomes
    /// "BCDEFGHIJKLMNOPQRSTUVWX".
    /// </summary>
    private void ShiftBensonText()
    {
        if (bensonText.text.Length >= bensonTextLength)
        {
            // Substring(1, 22) keeps characters 1 to 22, so that together with the appended
            // character the window stays exactly 23 wide.
            bensonText.text = bensonText.text.Substring(1, bensonTextLength - 1);
        }
        // Substring(letterCounter, 1) needs letterCounter to be below textDisplay.Length.
        // processingMessage is cleared when that limit is reached, and Update calls this method
        // only while it is set.
        bensonText.text += textDisplay.Substring(letterCounter,1);
        letterCounter++;
        // Because textDisplay starts with six spaces, the plain text reaches the audio generator
        // after characters 0 to 3, two shifts before its first letter appears.
        if (letterCounter == 4)
        {
            bensonAudio.bensonText = text;
        }
        // The line is finished. A negative counter moves one step toward 0 here, so a one-off
        // message from BensonMessage (counter -2) needs two finished lines before the step timer
        // stops.
        if (letterCounter >= textDisplay.Length)
        {
            processingMessage = false;
            if (messageCounter < 0)
            {
                messageCounter++;
            }
        }
    }

    /// <summary>
    /// Plays one step of a chain. The switch maps messageCounter to a line, a wait in seconds and
    /// the next counter, and the line then goes to BensonText unless the step is special. A counter
    /// with no matching case leaves the text empty and the wait 0, so a blank line with a 3-second
    /// wait is shown and the counter stays unchanged.
    /// </summary>
    public void Benson()
    {
        string benson_text = "";
        int wait_time = 0;
        // Set only by case 43, which acts instead of showing a line.
        bool specialSequence = false;
        switch (messageCounter)
        {
            case 9:
                // Random.Range with int arguments excludes the upper bound, so the values 0 to 3
                // pick one of the four lines with equal chance.
                switch (Random.Range(0,4))
                {
                    case 0:
                        benson_text = "WHERE AM I";
                        break;
                    case 1:
                        benson_text = "GOOD LANDING!";
                        break;
                    case 2:
                        benson_text = "YOU CRASHED";
                        break;
                    case 3:
                        benson_text = "OUCH";
                        break;
                }
                wait_time = 3;
                messageCounter++;
                break;
            // Blank steps like this one clear the ticker, because BensonText turns an empty line
            // into 16 spaces.
            case 10:
                benson_text = "";
                wait_time = 2;
                messageCounter++;
                break;
            case 11:
                benson_text = "STATUS REPORT";
                wait_time = 2;
                messageCounter++;
                break;
            case 12:
                benson_text = "CRASH LANDED ON TARG";
                wait_time = 3;
                messageCounter++;
                break;
            case 13:
                benson_text = "PRESTINIUM DESTROYED";
                wait_time = 3;
                messageCounter++;
                break;
            case 14:
                benson_text = "STATE OF WAR BETWEEN";
                wait_time = 3;
                messageCounter++;
                break;
            case 15:
                benson_text = "PALYARS AND MECHANOIDS";
                wait_time = 3;
                messageCounter++;
                break;
            case 16:
                benson_text = "LOCATION NEAR AIRBASE";
                wait_time = 3;
                messageCounter++;
                break;
            case 17:
                benson_text = "AIRCRAFT ON PAD";
                wait_time = 3;
                messageCounter++;
                break;
            case 18:
                benson_text = "TYPE DOMINION DART";
                wait_time = 3;
                messageCounter++;
                break;
            case 19:
                benson_text = "MESSAGE RECEIVED";
                wait_time = 3;
                messageCounter++;
                break;
            case 20:
                benson_text = "CRAFT FOR SALE";
                wait_time = 3;
                messageCounter++;
                break;
            case 21:
                benson_text = "PRICE 5000 CREDITS";
                wait_time = 3;
                messageCounter++;
                break;
            case 22:
                benson_text = "YOU HAVE 9000 CREDITS";
                wait_time = 3;
                messageCounter++;
                break;
            // Each "DO YOU WANT TO BUY?" step (23, 25, 27, 29) waits 7 seconds before the next
            // line; the other steps of this chain wait 3.
            case 23:
                benson_text = "DO YOU WANT TO BUY?";
                wait_time = 7;
                messageCounter++;
                break;
            case 24:
                benson_text = "I THINK YOU SHOULD BUY";
                wait_time = 3;
                messageCounter++;
                break;
            case 25:
                benson_text = "DO YOU WANT TO BUY?";
                wait_time = 7;
                messageCounter++;
                break;
            case 26:
                benson_text = "IS THIS SENSIBLE";
                wait_time = 3;
                messageCounter++;
                break;
            case 27:
                benson_text = "DO YOU WANT TO BUY?";
                wait_time = 7;
                messageCounter++;
                break;
            case 28:
                benson_text = "YOU PLAN TO WALK";
                wait_time = 3;
                messageCounter++;
                break;
            case 29:
                benson_text = "DO YOU WANT TO BUY?";
                wait_time = 7;
                messageCounter++;
                break;
            case 30:
                benson_text = "YOU MUST BE CRAZY";
                wait_time = 3;
                // The chain forks on keyboardControlScript.moveAfterStart. True jumps to 47 and
                // ends at 48; false continues through 31 to 35.
                if (keyboardControlScript.moveAfterStart)
                {
                    messageCounter = 47;
                }
                else
                {
                    messageCounter++;
                }
                break;
            case 31:
                benson_text = "";
                wait_time = 2;
                messageCounter++;
                break;
            case 32:
                benson_text = "IS ANYBODY THERE";
                wait_time = 18;
                messageCounter++;
                break;
            case 33:
                benson_text = "AM I TALKING TO MYSELF";
                wait_time = 18;
                messageCounter++;
                break;
            case 34:
                benson_text = "ARE YOU STILL ALIVE";
                wait_time = 18;
                messageCounter++;
                break;
            case 35:
                benson_text = "WHERE ARE YOU";
                // The counter stays at 35 with a wait of 999999 seconds, about 11.6 days. The line
                // therefore remains until BensonSequence or BensonMessage replaces the counter, or
                // until that wait elapses and the line is shown again.
                wait_time = 999999;
                break;
            // Cases 36 to 38 report a purchase and end the chain at 38. Case 37 reads creditValue
            // at the moment it runs.
            case 36:
                benson_text = "TRANSACTION COMPLETED";
                wait_time = 3;
                messageCounter++;
                break;
            case 37:
                benson_text = "YOU HAVE " + creditValue.ToString() + " CREDITS";
                wait_time = 3;
                messageCounter++;
                break;
            case 38:
                benson_text = "";
                wait_time = 0;
                // Ending steps show a blank line and set the counter to 0. BensonText still turns
                // the wait of 0 into 3, but with the counter at 0 Update never calls Benson again.
                messageCounter = 0;
                break;
            case 39:
                benson_text = "THIS CRAFT BELONGED TO";
                wait_time = 3;
                messageCounter++;
                break;
            case 40:
                benson_text = "THE PALYAR COMMANDERS";
                wait_time = 3;
                messageCounter++;
                break;
            case 41:
                benson_text = "BROTHER-IN-LAW";
                wait_time = 3;
                messageCounter++;
                break;
            case 42:
                benson_text = "HE IS NOT TOO PLEASED";
                wait_time = 3;
                messageCounter++;
                break;
            case 43:
                specialSequence = true;
                // Calls PalyarAttack and shows no line. messageCounter stays 43, and waitTime
                // keeps the value from the previous line, which the step timer still compares
                // against.
                keyboardControlScript.PalyarAttack(false);
                break;
            case 44:
                benson_text = "AH! YOU ARE BACK";
                wait_time = 3;
                messageCounter++;
                break;
            case 45:
                benson_text = "NOW YOU ARE HERE - - -";
                wait_time = 3;
                messageCounter++;
                break;
            case 46:
                benson_text = "I WILL START AGAIN";
                wait_time = 3;
                // Returns to 10, replaying the report-and-sale chain from its blank first step.
                messageCounter = 10;
                break;
            case 47:
                benson_text = "IT WILL BE A LONG WALK";
                wait_time = 3;
                messageCounter++;
                break;
            case 48:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                break;
            // Entry point started by phase 1 in Update; the chain runs to 55.
            case 49:
                benson_text = "MESSAGE FROM PALYARS";
                wait_time = 3;
                messageCounter++;
                break;
            case 50:
                benson_text = "- - - JOB OFFER - - -";
                wait_time = 3;
                messageCounter++;
                break;
            case 51:
                benson_text = "FOR MORE INFORMATION";
                wait_time = 3;
                messageCounter++;
                break;
            case 52:
                benson_text = "GO TO THE BRIEFING ROOM";
                wait_time = 3;
                messageCounter++;
                break;
            case 53:
                benson_text = "IN COMPLEX AT LOC 09-06";
                wait_time = 3;
                messageCounter++;
                break;
            case 54:
                benson_text = "MESSAGE ENDS";
                wait_time = 3;
                messageCounter++;
                break;
            case 55:
                benson_text = "";
                wait_time =0;
                messageCounter = 0;
                break;
            // Entry point started by phase 3 in Update; the chain runs to 71.
            case 56:
                benson_text = "WE WILL REWARD";
                wait_time = 3;
                messageCounter++;
                break;
            case 57:
                benson_text = "DELIVERY OF OUR NEEDS";
                wait_time = 3;
                messageCounter++;
                break;
            case 58:
                benson_text = "TO APPROPRIATE ROOMS IN";
                wait_time = 3;
                messageCounter++;
                break;
            case 59:
                benson_text = "THE PALYAR COLONY CRAFT";
                wait_time = 3;
                messageCounter++;
                break;
            case 60:
                benson_text = "";
                wait_time = 1;
                messageCounter++;
                break;
            case 61:
                benson_text = "THERE IS A BIG FEE FOR";
                wait_time = 3;
                messageCounter++;
                break;
            case 62:
                benson_text = "A CAPTURED MECHANOID";
                wait_time = 3;
                messageCounter++;
                break;
            case 63:
                benson_text = "";
                wait_time = 1;
                messageCounter++;
                break;
            case 64:
                benson_text = "ONLY WHEN YOU KNOW HOW";
                wait_time = 3;
                messageCounter++;
                break;
            case 65:
                benson_text = "TO CHOOSE THEM FROM US";
                wait_time = 3;
                messageCounter++;
                break;
            case 66:
                benson_text = "DESTROY ALL MECHANOID";
                wait_time = 3;
                messageCounter++;
                break;
            case 67:
                benson_text = "OCCUPIED LOCATIONS FOR";
                wait_time = 3;
                messageCounter++;
                break;
            case 68:
                benson_text = "VERY SPECIAL GRATITUDE";
                wait_time = 3;
                messageCounter++;
                break;
            case 69:
                benson_text = "";
                wait_time = 1;
                messageCounter++;
                break;
            case 70:
                benson_text = "BRIEFING ENDS";
                wait_time = 3;
                messageCounter++;
                break;
            case 71:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                break;
            case 72:
                benson_text = "WE WILL PAY";
                wait_time = 3;
                messageCounter++;
                break;
            case 73:
                benson_text = "FOR PALYAR REQUIREMENTS";
                wait_time = 3;
                messageCounter++;
                break;
            case 74:
                benson_text = "WHEN DELIVERED TO OUR";
                wait_time = 3;
                messageCounter++;
                break;
            case 75:
                benson_text = "CONTROL IN THIS COMPLEX";
                wait_time = 3;
                messageCounter++;
                break;
            case 76:
                benson_text = "";
                wait_time = 1;
                messageCounter++;
                break;
            case 77:
                benson_text = "WE MAY ALSO PAY FOR";
                wait_time = 3;
                messageCounter++;
                break;
            case 78:
                benson_text = "DESTRUCTION OF SELECTED";
                wait_time = 3;
                messageCounter++;
                break;
            case 79:
                benson_text = "PALLYAR INSTALLATIONS";
                wait_time = 3;
                messageCounter++;
                break;
            case 80:
                benson_text = "";
                wait_time = 1;
                messageCounter++;
                break;
            case 81:
                benson_text = "BRIEFING ENDS";
                wait_time = 3;
                messageCounter++;
                break;
            case 82:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                break;
            case 83:
                benson_text = "PLEASE LEAVE";
                wait_time = 3;
                messageCounter++;
                break;
            case 84:
                // Case 84 shows the name of keyboardControlScript.itemToSell and case 85 its
                // sellValue. Case 85 ends the chain without a blank step.
                benson_text = keyboardControlScript.itemToSell.name;
                wait_time = 3;
                messageCounter++;
                break;
            case 85:
                benson_text = "HERE FOR " + keyboardControlScript.sellValue.ToString() + " REWARD";
                wait_time = 3;
                messageCounter = 0;
                break;
            case 86:
                // Cases 86 and 87 read sellValue and creditValue at the moment each line is armed.
                benson_text = keyboardControlScript.sellValue.ToString() + " CREDITS PAID";
                wait_time = 3;
                messageCounter++;
                break;
            case 87:
                benson_text = "YOU HAVE " + creditValue.ToString() + " CREDITS";
                wait_time = 3;
                messageCounter++;
                break;
            case 88:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                break;
            case 89:
                benson_text = "THE MECHANOID DEMANDS";
                wait_time = 3;
                messageCounter++;
                break;
            case 90:
                benson_text = "THAT YOU PUT HIM DOWN";
                wait_time = 3;
                messageCounter++;
                break;
            case 91:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                break;
            case 92:
                // Starts the building-destroyed chain. Case 93 shows the building's name and then
                // branches.
                benson_text = "YOU HAVE JUST DESTROYED";
                wait_time = 3;
                messageCounter++;
                break;
            case 93:
                benson_text = keyboardControlScript.collapsingBuildingName;
                wait_time = 3;
                // A positive value jumps to a building-specific branch; otherwise the follow-up
                // attack runs two seconds later and the sequence ends.
                if (keyboardControlScript.collapsingBuildingMoreInfo > 0)
                {
                    messageCounter = keyboardControlScript.collapsingBuildingMoreInfo;
                }
                else
                {
                    messageCounter = 0;
                    Invoke("UFOAttackAfterBuildingShot", 2.0f);
                }
                break;
            case 95:
                // There is no case 94, so no step advances into 95. It is entered by the jump in
                // case 93 or by a direct BensonSequence call.
                benson_text = "TO THE FAMOUS ARCHITECT";
                wait_time = 3;
                messageCounter++;
                break;
            case 96:
                // The sequence ends here; the attack follows two seconds later.
                messageCounter = 0;
                Invoke("UFOAttackAfterBuildingShot", 2.0f);
                break;
            case 97:
                benson_text = "BROTHER-IN-LAWS HOUSE";
                wait_time = 3;
                messageCounter++;
                break;
            case 98:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                // Steps 98, 100, 103, 105, 107 and 109 end their branches like 96, but start the
                // attack after 1 second instead of 2.
                Invoke("UFOAttackAfterBuildingShot", 1.0f);
                break;
            case 99:
                benson_text = "YOU WILL NOT BE POPULAR";
                wait_time = 3;
                messageCounter++;
                break;
            case 100:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                Invoke("UFOAttackAfterBuildingShot", 1.0f);
                break;
            case 101:
                benson_text = "THINGS ARE GOING TO BE";
                wait_time = 3;
                messageCounter++;
                break;
            case 102:
                benson_text = "TOUGH FROM NOW ON";
                wait_time = 3;
                messageCounter++;
                break;
            case 103:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                Invoke("UFOAttackAfterBuildingShot", 1.0f);
                break;
            case 104:
                benson_text = "WELL DONE!";
                wait_time = 3;
                messageCounter++;
                break;
            case 105:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                Invoke("UFOAttackAfterBuildingShot", 1.0f);
                break;
            case 106:
                benson_text = "TRAITOR!";
                wait_time = 3;
                messageCounter++;
                break;
            case 107:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                Invoke("UFOAttackAfterBuildingShot", 1.0f);
                break;
            case 108:
                benson_text = "GOOD SHOW!";
                wait_time = 3;
                messageCounter++;
                break;
            case 109:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                Invoke("UFOAttackAfterBuildingShot", 1.0f);
                break;
            case 110:
                // Entry point used by RewardForBuildingsDestroy; the chain runs to 117.
                benson_text = "MESSAGE FROM PALYARS";
                wait_time = 3;
                messageCounter++;
                break;
            case 111:
                benson_text = "WE ARE MOST PLEASED";
                wait_time = 3;
                messageCounter++;
                break;
            case 112:
                benson_text = "YOU HAVE DESTROYED ALL";
                wait_time = 3;
                messageCounter++;
                break;
            case 113:
                benson_text = "KEY OPPOSITION SITES";
                wait_time = 3;
                messageCounter++;
                break;
            case 114:
                benson_text = "YOU WILL FIND A REWARD";
                wait_time = 3;
                messageCounter++;
                break;
            case 115:
                benson_text = "INSIDE THE RED HANGAR";
                wait_time = 3;
                messageCounter++;
                break;
            case 116:
                benson_text = "MESSAGE ENDS";
                wait_time = 3;
                messageCounter++;
                break;
            case 117:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                break;
            case 118:
                benson_text = "THE AUTHOR WAN'T LET";
                wait_time = 3;
                messageCounter++;
                break;
            case 119:
                benson_text = "YOU LEAVE UNTIL YOU";
                wait_time = 3;
                messageCounter++;
                break;
            case 120:
                benson_text = "FIX HIS ADVERT";
                wait_time = 3;
                messageCounter++;
                break;
            case 121:
                benson_text = "";
                wait_time = 0;
                messageCounter = 0;
                break;
            case 122:
                // Runs from 122 to 125. Case 125 adds 2, skipping 126, which has no case, and
                // lands on the countdown at 127.
                benson_text = "M E R C E N A R Y";
                wait_time = 3;
                messageCounter++;
                break;
            case 123:
                benson_text = "RESTARTED BY <QX> 2023";
                wait_time = 3;
                messageCounter++;
                break;
            case 124:
                benson_text = "";
                wait_time = 0;
                messageCounter++;
                break;
            case 125:
                benson_text = "NOVADRIVE COUNTDOWN";
                wait_time = 2;
                messageCounter+=2;
                break;
            case 127:
                benson_text = "   3   ";
                wait_time = 1;
                messageCounter+=1;
                break;
            case 128:
                benson_text = "   2   ";
                wait_time = 1;
                messageCounter+=1;
                break;
            case 129:
                benson_text = "   1   ";
                wait_time = 1;
                messageCounter+=1;
                break;
            case 130:
                benson_text = "   0   ";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 131:
                benson_text = "NOVADRIVE ENGAGED";
                wait_time = 2;
                messageCounter+=1;
                // StartNovadrive(true) runs as this line is armed, so novadriveStarted changes
                // just as "NOVADRIVE ENGAGED" begins scrolling.
                StartNovadrive(true);
                break;
            case 132:
                benson_text = "PRESTINIUM ON COURSE";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 133:
                benson_text = "DESTINATION-GAMMA FIVE";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 134:
                benson_text = "";
                wait_time = 0;
                messageCounter+=1;
                break;
            case 135:
                benson_text = "DAMAGE CONTROL REPORT";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 136:
                benson_text = "SOME CONFLICT DAMAGE";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 137:
                benson_text = " CHECKING ";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 138:
                benson_text = "";
                wait_time = 1;
                messageCounter+=1;
                break;
            case 139:
                benson_text = "EMERGENCY!";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 140:
                benson_text = "GUIDANCE SYSTEM FAULT";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 141:
                benson_text = "COLLISION COURSE";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 142:
                benson_text = "DISENGAGING NOVADRIVE";
                wait_time = 4;
                messageCounter+=1;
                // Clears novadriveStarted. The 4-second wait is longer than the 2 seconds used by
                // the neighbouring steps.
                StartNovadrive(false);
                break;
            case 143:
                benson_text = "UNABLE TO CORRECT";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 144:
                benson_text = "MAXIMUM REVERSE THRUST";
                wait_time = 7;
                messageCounter+=1;
                // Sets bensonAudio.landingOnTarg to true; nothing in this class sets it back.
                bensonAudio.landingOnTarg = true;
                break;
            case 145:
                benson_text = "";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 146:
                benson_text = "CRASH IMMINENT";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 147:
                benson_text = "RETURNING TO - - -";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 148:
                benson_text = "MANUAL CONTROL";
                // After the 10-second wait the chain continues into 149. FinaleTrip also starts
                // that index, by calling BensonSequence(149) five seconds after its Start.
                wait_time = 10;
                messageCounter+=1;
                break;
            case 149:
                benson_text = "THE AUTHOR SENDS YOU";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 150:
                benson_text = "CONGRATULATIONS ON YOUR";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 151:
                benson_text = "ESCAPE FROM TARG";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 152:
                benson_text = "";
                wait_time = 0;
                messageCounter+=1;
                break;
            case 153:
                benson_text = "SAVE OUT THE STATUS AND";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 154:
                benson_text = "SEE YOU IN MERCENARY II";
                wait_time = 5;
                messageCounter+=1;
                break;
            case 155:
                benson_text = "REMAKE WAS PROGRAMMED";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 156:
                benson_text = "FROM SCRATCH BY";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 157:
                benson_text = "JONAS EXAMPLE";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 158:
                benson_text = "WITH GREAT SUPPORT BY";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 159:
                benson_text = "ALEX MORROW";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 160:
                benson_text = "";
                wait_time = 0;
                messageCounter+=1;
                break;
            case 161:
                benson_text = "WE SEND WORDS OF";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 162:
                benson_text = "ADMIRATION";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 163:
                benson_text = "TO THE GENIUS OF";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 164:
                benson_text = "THE ORIGINAL GAME";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 165:
                benson_text = "SAM RIVERS";
                wait_time = 2;
                messageCounter+=1;
                break;
            case 166:
                benson_text = "TO THE HEAVEN OF TARG";
                wait_time = 7;
                messageCounter+=1;
                break;
            case 167:
                benson_text = "";
                // The counter stays at 167 with an empty line. Update therefore calls this case
                // again every 3 seconds, the default BensonText gives blank lines, and the ticker
                // stays blank.
                wait_time = 0;
                break;
            case 168:
                benson_text = "MESSAGE FROM";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 169:
                benson_text = "HERTZ SPACESHIP RENTAL";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 170:
                benson_text = "SHIP FOR HIRE";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 171:
                benson_text = "999999 CR";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 172:
                benson_text = "DO YOU WANT TO HIRE?";
                wait_time = 7;
                messageCounter+=1;
                break;
            case 173:
                benson_text = "OK PLEASE CALL AGAIN";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 174:
                benson_text = "MESSAGE ENDS";
                wait_time = 3;
                messageCounter = 0;
                break;
            case 175:
                benson_text = "INSUFFICIENT FUNDS";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 176:
                benson_text = "YOU HAVE " + creditValue.ToString() + " CREDITS";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 177:
                benson_text = "MESSAGE ENDS";
                wait_time = 3;
                messageCounter=0;
                break;
            case 178:
                benson_text = "SHIP DESPATCHED";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 179:
                benson_text = "IT WILL LAND";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 180:
                // The chain ends at 180 while this line is still scrolling; the counter of 0 stops
                // further steps.
                benson_text = "AT LOC 08-08 IN 2 MINS";
                wait_time = 3;
                messageCounter=0;
                break;
            case 181:
                benson_text = "INTERSTELLAR SHIP";
                wait_time = 3;
                messageCounter+=1;
                break;
            case 182:
                benson_text = "PRESS Y TO LAUNCH";
                // Waits 30 seconds and then moves to 183. Because 183 has no case, later steps
                // show blank lines every 3 seconds with the counter unchanged.
                wait_time = 30;
                messageCounter+=1;
                break;
        }
        if (!specialSequence)
        {
            BensonText(benson_text, wait_time);
        }
    }

    /// <summary>
    /// Arms a line for scrolling. It stores the plain text, sets waitTime, builds textDisplay from
    /// six spaces, the text and (23 - length) / 2 trailing spaces, and resets the scroll state. For
    /// example, "OUCH" gives 19 / 2 = 9 trailing spaces, so textDisplay is 6 + 4 + 9 = 19
    /// characters and the word ends nine columns from the right edge. A line of 23 or more
    /// characters gets no trailing spaces, because the loop count is zero or negative.
    /// </summary>
    public void BensonText(string benson_text, int wait_time)
    {
        text = benson_text;
        // An empty line becomes 16 spaces, so it still scrolls and clears most of the ticker. A
        // wait of 0 becomes 3, so a blank step whose counter stays nonzero runs again after 3
        // seconds rather than on the next frame.
        if (text.Length == 0)
        {
            text = "                ";
            if (wait_time == 0)
            {
                wait_time = 3;
            }
        }
        waitTime = wait_time;
        int space = (bensonTextLength - text.Length) / 2;
        textDisplay = "      " + text;
        for (int i = 0; i < space; i++)
        {
            textDisplay += " ";
        }
        processingMessage = true;
        timeDiff = 0;
        letterCounter = 0;
    }

    /// <summary>
    /// Shows a single line outside any chain, where timeout is the number of seconds before the
    /// blank follow-up step. Both timers are reset, so that follow-up is measured from this call.
    /// </summary>
    public void BensonMessage(string message, int timeout)
    {
        timeDiff = 0;
        messageTimeDiff = 0;
        messageCounter = -2;
        BensonText(message, timeout);
    }

    /// <summary>
    /// Starts a chain at index and plays its first line immediately instead of waiting for the step
    /// timer. Resetting both timers cuts short any line still scrolling and measures the first wait
    /// from this call.
    /// </summary>
    public void BensonSequence(int index)
    {
        messageTimeDiff = 0;
        timeDiff = 0;
        messageCounter = index;
        Benson();
    }

    /// <summary>
    /// Resets the phase timer along with the phase, so the 15- and 5-second delays in Update count
    /// from this call.
    /// </summary>
    public void SetMessagePhase(int index)
    {
        messagePhase = index;
        messagePhaseTimeDiff = 0;
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks those calls without any compile error.
    /// It counts the building by its owner string. A mechanoid loss can trigger the one-time reward
    /// or a mechanoid attack, a palyar loss can trigger a palyar attack, and any other owner does
    /// nothing.
    /// </summary>
    public void UFOAttackAfterBuildingShot()
    {
        if (keyboardControlScript.collapsingBuildingPersist.owner.Equals("MECHANOID"))
        {
            keyboardControlScript.mechanoidBuildingsDestroyed++;
            if (rewardApplied == false)
            {
                // The reward needs more than 106 mechanoid buildings destroyed, for example the
                // 107th, and no palyar losses. It is scheduled after 2 seconds, and no attack
                // follows this loss.
                if (keyboardControlScript.mechanoidBuildingsDestroyed > 106 && keyboardControlScript.palyarBuildingsDestroyed == 0)
                {
                    Invoke("RewardForBuildingsDestroy", 2.0f);
                }
                else if (keyboardControlScript.collapsingBuildingPersist.recovered == false)
                {
                    keyboardControlScript.MechanoidAttack(false);
                }
            }
        }
        else if (keyboardControlScript.collapsingBuildingPersist.owner.Equals("PALYAR"))
        {
            keyboardControlScript.palyarBuildingsDestroyed++;
            // As with mechanoid buildings, a recovered building is counted without provoking an
            // attack.
            if (keyboardControlScript.collapsingBuildingPersist.recovered == false)
            {
                keyboardControlScript.PalyarAttack(false);
            }
        }
    }

    /// <summary>
    /// Also invoked by name, from UFOAttackAfterBuildingShot. It places passItem 10 units along
    /// negative x from the centre of room0906, sets rewardApplied so that the reward and the
    /// mechanoid attacks stop, and starts the chain at 110.
    /// </summary>
    private void RewardForBuildingsDestroy()
    {
        createStreetsScript.passItem.gameObject.transform.position = createStreetsScript.room0906.center + new Vector3(-10, 0, 0);
        rewardApplied = true;
        BensonSequence(110);
    }

    /// <summary>
    /// Only sets novadriveStarted; cases 131 and 142 call it.
    /// </summary>
    private void StartNovadrive(bool start)
    {
        novadriveStarted = start;
    }
}
