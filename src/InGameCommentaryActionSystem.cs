/*
 * Turns gameplay events into on-screen commentary, sounds, haptics, camera shakes and combo score.
 * Other systems call the public Notify methods through the static current instance. Each call
 * changes the shared counters (flags taken, flags since the last combo, combo index, morale), then
 * shows or hides the matching TextMeshPro labels with DOTween punch or shake tweens whose
 * completion callbacks hide them again. Every fifth flag of an unbroken run fires a combo, which
 * plays a rising-pitch sound, briefly slows time, shows a morale message picked from the current
 * morale and reports the combo index as score. Awake enables every label, then Start resets the
 * counters and hides them all.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;



public class InGameCommentaryActionSystem : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so whichever instance wakes last is the one other systems reach.
	/// </summary>
	public static InGameCommentaryActionSystem current;
	[SerializeField] string[] GenEncouragement_labels;
	[SerializeField] string[] GenHazard_labels;
	[SerializeField] string[] FailHazard_labels;
	[SerializeField] GameObject MainTextContainer;    
	[SerializeField] GameObject ComboTextContainer;
	[SerializeField] TextMeshProUGUI ComboText_TMP;
	[SerializeField] TextMeshProUGUI ComboChainNumberText_TMP;
	[SerializeField] TextMeshProUGUI ComboScoreText_TMP;
	[SerializeField] TextMeshProUGUI MoraleText_TMP;
	[SerializeField] TextMeshProUGUI GeneralHazardText_TMP;
	[SerializeField] TextMeshProUGUI FailHazardText_TMP;
	[SerializeField] TextMeshProUGUI FailHazard_Reason_Text_TMP;
	[SerializeField] TextMeshProUGUI ShockwaveText_TMP;
    [SerializeField] AudioSource ComboSound;
    [SerializeField] AudioSource ShockwaveSound;



    /// <summary>
    /// Length of the current run of flags, shown as the chain number; ClearCombo resets it on a
    /// miss or hit.
    /// </summary>
    int TotalFlagsTaken;
	/// <summary>
	/// Flags since the last combo message; reaching ComboStep fires a combo and resets it to 0.
	/// </summary>
	int FlagsFromLastCombo;
	/// <summary>
	/// Number of combos in the current run; it is both the score given and the input to the combo
	/// sound pitch.
	/// </summary>
	public int ComboIndex;
	public int MaxComboInThisSession;
	int CurrentMorale;
	Tween ComboText_Tween;
	Tween ComboScoreText_PositionTween;
	Tween ComboScoreText_ColorTween;
	Tween MoraleText_Tween;
	Tween GeneralHazardText_Tween;
	Tween FailHazardText_Tween;
	Tween FailHazard_Reason_Text_Tween;
	Tween ShockwaveText_TMP_Tween;
	private Vector3 ScaleOne = new Vector3(1,1,1);
	/// <summary>
	/// With 5, combos fire on the 5th, 10th, 15th flag of an unbroken run.
	/// </summary>
	private int ComboStep = 5;
	Vector3 ComboScoreStartPosition;

	int MaxMorale = 150;
	float MoraleFactor;



	[SerializeField] Color Morale_A_color;
	[SerializeField] Color Morale_B_color;
	[SerializeField] Color Morale_C_color;
	[SerializeField] Color Hazard_A_color;

	/// <summary>
	/// Holds the score for DelayedComboScoreNotification because Invoke cannot pass arguments; a
	/// later combo overwrites it.
	/// </summary>
	int DelayedComboScoreToNotify;
	int ComboScore;
	int MoraleTextIndex;
	float MoraleIndexPercentage;



	void Awake()
	{
		current = this;
		WarmObjects();

		// Labels per morale point: with 15 labels this is 15 / 150 = 0.1, so every 10 morale moves
		// one label up.
		MoraleFactor = (float)GenEncouragement_labels.Length / MaxMorale;
	}

	void Start()
	{
		InitMe();
	}

	void WarmObjects(){
		ComboText_Tween.Kill();
		MoraleText_Tween.Kill();
		ComboTextContainer.SetActive(true);

		MoraleText_TMP.enabled = true;
		GeneralHazardText_TMP.enabled = true;
		FailHazardText_TMP.enabled = true;
		FailHazard_Reason_Text_TMP.enabled = true;

		ComboScoreStartPosition = ComboScoreText_TMP.transform.localPosition;
		ComboScoreText_TMP.enabled = true;
		ShockwaveText_TMP.enabled = true;
	}

	void InitMe(){
		ResetAll();
		HideAll();
	}

	public void InitNewSession()
    {
        ResetAll();
        HideAll();
    }

	void ResetAll(){
		TotalFlagsTaken =0;
		FlagsFromLastCombo = 0;
		ComboIndex = 0;
		MaxComboInThisSession = 0;
		CurrentMorale = 0;
    }

	void HideAll(){
		ComboTextContainer.SetActive(false);
		MoraleText_TMP.enabled = false;
		GeneralHazardText_TMP.enabled = false;
		FailHazardText_TMP.enabled = false;
		FailHazard_Reason_Text_TMP.enabled = false;
		ComboScoreText_TMP.enabled = false;
		ShockwaveText_TMP.enabled = false;
	}

	void CheckCombo(){		
		UpdateComboText();

		// Every flag refreshes the chain text with a small punch, but only reaching ComboStep
		// counts a combo.
		if(FlagsFromLastCombo >= ComboStep){

			ComboIndex++;
			UpdateMaxComboInThisSession();

			//Has a combo!!!
			ShowComboMSG();
		}
	}
	/// <summary>
	/// Keeps the longest run length (TotalFlagsTaken), not the combo index, as the session best.
	/// </summary>
	void UpdateMaxComboInThisSession(){
		if(TotalFlagsTaken > MaxComboInThisSession){
			MaxComboInThisSession = TotalFlagsTaken;
		}
	}

	void ShowComboMSG(){

        // Pitch starts at 0.5 and rises 0.05 per combo, capped at 1.9: combo 4 plays at 0.7, combo
        // 28 reaches 1.9 and later combos stay there.
        ComboSound.pitch = 0.5f+((float)ComboIndex / 20) > 1.9f ? 1.9f : 0.5f + ((float)ComboIndex / 20);
        ComboSound.Play();
        // Cleared here so the next combo needs another ComboStep flags.
        FlagsFromLastCombo = 0;
        ComboText_Tween.Kill();
		MoraleText_Tween.Kill();
		ComboTextContainer.SetActive(true);
		MoraleText_TMP.enabled = true;
		// Hides the almost-hit text while the morale message is shown.
		GeneralHazardText_TMP.enabled = false;

		// This starts its own small punch tween, which is killed here and replaced by the stronger
		// punch below.
		UpdateComboText();
		ComboText_Tween.Kill();
        ComboText_TMP.gameObject.transform.localScale = ScaleOne;
		ComboText_Tween = ComboTextContainer.gameObject.transform.DOPunchScale(new Vector3(0.25f,0.25f,0.25f), 0.45f,3, 1).OnComplete(ComboShowCompleted);
		
		ShowMoraleMSG();
		HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.Success);
		GameCameraManager.current.ComboShake();

		// The combo index is the score: the third combo of a run gives 3.
		GiveComboScore(ComboIndex);
	}

	void ShowMoraleMSG(){
        MoraleText_TMP.text = GetMoraleText();
        MoraleText_TMP.gameObject.transform.localScale = ScaleOne;
        MoraleText_Tween = MoraleText_TMP.gameObject.transform.DOPunchScale(new Vector3(0.35f,0.35f,0.35f), 0.85f,3, 1).OnComplete(MotivationalCompleted);
        // Invoke runs on scaled time, so the 0.15 s wait lasts about 0.23 s of real time at 0.65
        // before SetDefaultTimeScale restores 1.
        Time.timeScale = 0.65f;
        Invoke("SetDefaultTimeScale", 0.15f);
    }
	void SetDefaultTimeScale(){
		Time.timeScale = 1f;
	}

	void GiveComboScore(int score){
		DelayedComboScoreToNotify = score;
        Invoke("DelayedComboScoreNotification", 0.15f);
		
        // The same value feeds both the score and the energy charge.
        GameSceneController.current.GetComboScore(score);
        GameSceneController.current.UpdateEnergyCharge(score);
    }
	void DelayedComboScoreNotification(){
		// Shows "+N" at the avatar's position once the delay ends.
		InGameContextualInfoManager.current.PlaceContextualItem(InGameContextualItemType.PwrUP, "+"+DelayedComboScoreToNotify.ToString(), MainAvatarController.current.GetAvatarAbsolutePosition(), null,1);
    }
	void ResetComboScoreText(){
		ComboScoreText_TMP.enabled = false;
	}

	void UpdateComboText(){
		ComboChainNumberText_TMP.text = TotalFlagsTaken.ToString();
		ComboText_TMP.text = "combo";
        ComboTextContainer.transform.localScale = ScaleOne;
        ComboText_Tween = ComboTextContainer.gameObject.transform.DOPunchScale(new Vector3(0.1f,0.1f,0.1f), 0.25f,3, 1);
    }

	void ComboShowCompleted(){
	}

	/// <summary>
	/// Called on a miss or hit: saves the run as best if larger, then ends the run and hides the
	/// combo display. Morale is changed by the caller.
	/// </summary>
	void ClearCombo(){
		UpdateMaxComboInThisSession();
		TotalFlagsTaken =0;
		FlagsFromLastCombo = 0;
		ComboTextContainer.SetActive(false);
		ComboIndex = 0;
	}

	void ShowAlmostHitMSG(){
		MoraleText_TMP.enabled = false;
		// Removes a fail message still on screen so the two labels do not overlap.
		ClearFailHazardMSG();
		GeneralHazardText_TMP.enabled = true;
		// Random.Range with int bounds excludes the upper one, so any index 0..Length-1 can be
		// picked.
		GeneralHazardText_TMP.text = GenHazard_labels[Random.Range(0, GenHazard_labels.Length)];
        GeneralHazardText_TMP.gameObject.transform.localScale = ScaleOne;
        // Kill without completing skips OnComplete, so the previous tween cannot hide the new text
        // early.
        GeneralHazardText_Tween.Kill();
		GeneralHazardText_Tween = GeneralHazardText_TMP.gameObject.transform.DOPunchScale(new Vector3(0.35f,0.35f,0.35f), 0.55f,3, 1).OnComplete(ClearAlmostHit);
		GameCameraManager.current.AlmostHitShake();
	}

	void ClearAlmostHit(){
		GeneralHazardText_TMP.enabled = false;
	}

	void ShowFailHazardMSG(){
		MoraleText_TMP.enabled = false;
		GeneralHazardText_TMP.enabled = false;
		FailHazardText_TMP.enabled = true;
		FailHazardText_TMP.text = FailHazard_labels[Random.Range(0, FailHazard_labels.Length)];
        FailHazardText_TMP.gameObject.transform.localScale = ScaleOne;
        FailHazardText_Tween.Kill();
		FailHazardText_Tween = FailHazardText_TMP.gameObject.transform.DOPunchScale(new Vector3(0.35f,0.35f,0.35f), 0.55f,3, 1).OnComplete(ClearFailHazardMSG);
	}
	void ClearFailHazardMSG(){
		FailHazardText_TMP.enabled = false;
	}

	void ShowFailHazardReasonMSG(string message){
		FailHazard_Reason_Text_TMP.enabled = true;
		FailHazard_Reason_Text_TMP.text = message;
        FailHazard_Reason_Text_TMP.gameObject.transform.localScale = ScaleOne;
        FailHazard_Reason_Text_Tween.Kill();
		FailHazard_Reason_Text_Tween = FailHazard_Reason_Text_TMP.gameObject.transform.DOPunchScale(new Vector3(0.35f,0.35f,0.35f), 0.55f,3, 1).OnComplete(ClearFailHazardReasonMSG);
	}
	void ClearFailHazardReasonMSG(){
		FailHazard_Reason_Text_TMP.enabled = false;
	}

	public void ShowShockwaveReady(){
		ShockwaveText_TMP.text = "SHOCK WAVE READY";
		ShockwaveText_TMP.enabled = true;
        ShockwaveSound.pitch =Random.Range(1.1f,1.3f);
        ShockwaveSound.Play();
        ShockwaveText_TMP.gameObject.transform.localScale = ScaleOne;
        ShockwaveText_TMP_Tween.Kill();
		ShockwaveText_TMP_Tween = ShockwaveText_TMP.gameObject.transform.DOShakePosition(0.8f, new Vector3(20, 40, 0), 13, 90, false, true).OnComplete(ClearShockwaveText);
	}

    public void ShowShockwaveMaxCharge()
    {
        ShockwaveText_TMP.text = "SHOCK WAVE CARGED";
        ShockwaveText_TMP.enabled = true;
        ShockwaveSound.pitch = Random.Range(0.7f, 0.9f);
        ShockwaveSound.Play();
        ShockwaveText_TMP.gameObject.transform.localScale = ScaleOne;
        ShockwaveText_TMP_Tween.Kill();
        ShockwaveText_TMP_Tween = ShockwaveText_TMP.gameObject.transform.DOShakePosition(1.25f, new Vector3(20, 50, 0), 13, 90, false, true).OnComplete(ClearShockwaveText);
    }

    void ClearShockwaveText(){
		ShockwaveText_TMP.enabled = false;
	}
	void CheckTimer(){

	}

	void MotivationalCompleted(){
		MoraleText_TMP.enabled = false;
	}
	/// <summary>
	/// Clamps to 0..MaxMorale: from 148, +5 gives 150; from 5, -10 gives 0.
	/// </summary>
	void UpdateMorale(int step){
		CurrentMorale += step;

		if(CurrentMorale > MaxMorale){
			CurrentMorale = MaxMorale;
		}else if(CurrentMorale < 0){
			CurrentMorale = 0;
		}
	}

	string GetMoraleText(){
		// Floors and shifts by one: with factor 0.1, morale 50 gives (int)5.0 - 1 = 4, morale 0
		// gives -1, clamped to 0, and morale 150 gives 14, the last of 15 labels.
		MoraleTextIndex = (int)(MoraleFactor * CurrentMorale) -1;
		if(MoraleTextIndex > GenEncouragement_labels.Length-1){
			MoraleTextIndex = GenEncouragement_labels.Length-1;
		}
		if(MoraleTextIndex < 0){
			MoraleTextIndex = 0;
		}
		MoraleIndexPercentage = MoraleTextIndex/MoraleFactor;
		return GenEncouragement_labels[MoraleTextIndex];
	}

	/// <summary>
	/// Counters rise before CheckCombo, so the 5th flag displays 5 and fires the combo in the same
	/// call.
	/// </summary>
	public void NotifyFlagTaken (){
		TotalFlagsTaken++;
		FlagsFromLastCombo++;
		UpdateMaxComboInThisSession();
		UpdateMorale(1);
		CheckCombo();
	}

	/// <summary>
	/// A miss costs 10 morale, ends the run and shows a random fail label plus the fixed reason.
	/// </summary>
	public void NotifyFlagMissed (){
		UpdateMorale(-10);
		ClearCombo();
		ShowFailHazardMSG();
		ShowFailHazardReasonMSG("MISSED GATE");
	}

	public void NotifyHitObject(){
		//Morale down too much!
		CurrentMorale /= 3;
		ClearCombo();
	}

	public void NotifyAlmostHit(){
		// An almost-hit raises morale by 1 and leaves the combo counters untouched.
		UpdateMorale(1);
		ShowAlmostHitMSG();
	}
}
