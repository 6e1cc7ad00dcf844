/*
 * Plays randomly chosen clips back to back on the audio DSP clock. StartMusic schedules two clips
 * on alternating AudioSources. Update then queues one more whenever the current end time is under
 * a second away, so one source is lined up while the other plays. Pausing and unpausing flip the
 * global AudioListener.pause, and stopping halts every source.
 */
using UnityEngine;


public class InGameMusicManager : MonoBehaviour {

    public static InGameMusicManager current;
    AudioSource CurrentClip;
    AudioSource NextClip;
    public AudioSource[] audioSourceArray;
    public AudioClip[] audioClipArray;
    
    private int nextClip;
    /// <summary>
    /// DSP time at which the next scheduled clip begins; each scheduling adds that clip's length.
    /// </summary>
    private double nextStartTime;
    /// <summary>
    /// Alternates between 0 and 1 to pick the AudioSource, so audioSourceArray needs at least two
    /// entries.
    /// </summary>
    private int toggle;
    private double CurrentClipDuration;
    bool isPlayingMusic = false;
    int nextClipIndex;

    void Awake()
    {
        current = this;
    }

    void Start () {
	
	}
	
	void Update () {
        if(!isPlayingMusic){
            return;
        }

       // Queues the next clip once its start time is less than one second away.
       if (AudioSettings.dspTime > (nextStartTime - 1))
       {
            nextClip = ChoseClipToPlay();
            AudioClip clip = audioClipArray[nextClip];
            audioSourceArray[toggle].clip = clip;
            audioSourceArray[toggle].PlayScheduled(nextStartTime);
            // Clip length in seconds: 441000 samples at 44100 Hz is 10 s.
            double duration = (double)clip.samples / clip.frequency;
            nextStartTime = nextStartTime + duration;
            toggle = 1 - toggle;              
       }
    }

    public void StartMusic(){
        AudioListener.pause = false;
        isPlayingMusic = true;
        // A 0.2 s lead gives the first clip time to be scheduled.
        nextStartTime = AudioSettings.dspTime + 0.2;
        
        //First Clip to play
        nextClip = ChoseClipToPlay();
        AudioClip clip = audioClipArray[nextClip];
        audioSourceArray[toggle].clip = clip;
        audioSourceArray[toggle].PlayScheduled(nextStartTime);
        CurrentClipDuration = (double)clip.samples / clip.frequency;
        nextStartTime = nextStartTime + CurrentClipDuration;
        toggle = 1 - toggle;
        ScheduleNext();
    }

    void ScheduleNext () {
        
        nextClip = ChoseClipToPlay();
        AudioClip clip = audioClipArray[nextClip];
        audioSourceArray[toggle].clip = clip;
        audioSourceArray[toggle].PlayScheduled(nextStartTime);
        CurrentClipDuration = (double)clip.samples / clip.frequency;
        nextStartTime = nextStartTime + CurrentClipDuration;
        toggle = 1 - toggle;              

    }

    int ChoseClipToPlay () {
            // Int bounds exclude the upper one; the same clip can be picked twice in a row.
            return Random.Range(0, audioClipArray.Length);

    }

    public void PauseMusic(){
        isPlayingMusic = false;
        AudioListener.pause = true;
    }

    public void UnPauseMusic(){
        isPlayingMusic = true;
        AudioListener.pause = false;
    }

    public void StopMusic(){
        isPlayingMusic = false;
        foreach(AudioSource audio in audioSourceArray){
            audio.Stop();
        }
        AudioListener.pause = false;
    }

    void ResetMusic(){
        StopMusic();
    }

    void OnDisable()
    {
        // Clears the global pause so it is not left set once this object is disabled.
        AudioListener.pause = false;
    }
}
