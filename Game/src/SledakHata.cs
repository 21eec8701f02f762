/*
 * Drives a two-stage quest giver. On each player entry into its sphere trigger, it plays the proof
 * dialogue until the proof quest is finished, then the trail dialogue until that one is. Each
 * dialogue's exit waits two seconds and starts the matching quest. The trigger stays off until
 * that quest's finish handler runs. Instance keeps the first copy, and later copies destroy their
 * GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class SledakHata : MonoBehaviour
{
    public static SledakHata Instance;

    [Space]
    public Dialogue sledakFirst;

    [Space]
    public Dialogue searchProofDialogue;
    public bool isFinishProofs;

    [Space]
    public Dialogue searchTrailsDialogue;
    public bool isFinishTrails;

    private SphereCollider triggerCollider;


    private void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);

        triggerCollider = GetComponent<SphereCollider>();  
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!isFinishProofs)
            {
                searchProofDialogue.OnExit += FinishProofDialogue;
                GameManager.Instance.player.EnableDialogueMode(true, searchProofDialogue);
                // Turned off so that walking in again during the dialogue or quest does not start
                // it twice.
                triggerCollider.enabled = false;
            }
            else if (!isFinishTrails)
            {
                searchTrailsDialogue.OnExit += FinishTrailDialogue;
                GameManager.Instance.player.EnableDialogueMode(true,searchTrailsDialogue);
                triggerCollider.enabled = false;
            }
        }
    }

    #region Proof

    public void FinishProofDialogue()
    {
        searchProofDialogue.OnExit -= FinishProofDialogue;
        // Invoke finds the method by its name string, so renaming StartProofQuest needs this
        // string changed too.
        Invoke("StartProofQuest",2);
    }

    public void StartProofQuest()
    {
        Quest_Proof.Instance.OnFinishQuest.AddListener(OnFinishProofQuest);
        Quest_Proof.Instance.StartQuest();
    }

    private void OnFinishProofQuest()
    {
        Quest_Proof.Instance.OnFinishQuest.RemoveListener(OnFinishProofQuest);
        isFinishProofs = true;   
        // Turned back on so the next entry starts the trail stage.
        triggerCollider.enabled = true;
       
  
    }

    #endregion

    public void FinishTrailDialogue()
    {
        searchTrailsDialogue.OnExit -= FinishTrailDialogue;
        Invoke("StartTrailQuest", 2);
    }

    public void StartTrailQuest()
    {
        Quest_Trail.Instance.OnFinishQuest.AddListener(OnFinishTrailQuest);
        Quest_Trail.Instance.StartQuest();
    }

    private void OnFinishTrailQuest()
    {
        Quest_Trail.Instance.OnFinishQuest.RemoveListener(OnFinishTrailQuest);
        isFinishTrails = true;
        // Both stages are done, so the trigger stays off.
        triggerCollider.enabled = false;
    }
}
