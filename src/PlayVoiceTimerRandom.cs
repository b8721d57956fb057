/*
 * Replays random voices at random intervals. Each PlayAudio plays a clip, resets the timer and
 * draws a new wait between minTime and maxTime; Update then calls PlayAudio again once the wait
 * has passed, until StopAudio is called.
 */
using UnityEngine;

public class PlayVoiceTimerRandom : PlayVoiceRandom
{
    public float minTime;
    public float maxTime = 60f;

    public bool playFirstTime;


    public float nextRandomTime;
    float timer;
    bool play = false;

    bool firstTimePlayed;

    void Update() {
        if (audioClips.Length > 0 && play)
            TimerPlay();
    }

    public override void PlayAudio() {
        // With playFirstTime off, the first call only starts the timer and plays nothing.
        if (!playFirstTime) {
            if (!firstTimePlayed) {
                firstTimePlayed = true;
            }
            else {
                base.PlayAudio();
            }
        }
        else {
            base.PlayAudio();
        }
        play = true;
        timer = 0;

        // Float Random.Range includes both ends, so with 0 and 60 the wait can be any value from 0
        // to 60 seconds.
        nextRandomTime = Random.Range(minTime, maxTime);
    }

    public override void StopAudio() {
        base.StopAudio();
        play = false;
    } 

    void TimerPlay() {
        timer += Time.deltaTime;
        if (timer >= nextRandomTime) {
            PlayAudio();
        }
    }
}
