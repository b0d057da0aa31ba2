/*
 * Plays a character's sounds and mirrors them over the network. Each Play method stops the loops
 * that would clash, plays its clip with isMine and marks its asset in currentSoundStates. StopRun
 * and StopTackle only stop sounds and record nothing. GetData sends the marked assets as bytes and
 * clears every mark, and ReceiveData replays a received list by calling the same Play methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSoundView : NetworkViewBehaviour
{

    public SoundController runLoop;
    public SoundController superRunLoop;
    public SoundController jump;
    public SoundController footballTackleLoop;
    public SoundController doubleJump;
    public SoundController landing;
    public SoundController slidingLoop;
    public SoundController damage;
    public SoundController death;
    public SoundController wallRichochet;
    public SoundController wallLanding;
    public SoundController airRunLoop;

    /// <summary>
    /// Holds the flags set since the last GetData; entries only go from false to true until
    /// ResetStates rebuilds the dictionary.
    /// </summary>
    Dictionary<SoundController.AssetName, bool> currentSoundStates = new Dictionary<SoundController.AssetName, bool>();

    void Awake()
    {
        ResetStates();
    }

    private void ResetStates()
    {
        // Builds a new dictionary with all twelve assets set to false, so GetData walks a fixed
        // set of keys.
        currentSoundStates = new Dictionary<SoundController.AssetName, bool>();
        currentSoundStates.Add(SoundController.AssetName.runLoop, false);
        currentSoundStates.Add(SoundController.AssetName.superRunLoop, false);
        currentSoundStates.Add(SoundController.AssetName.jump, false);
        currentSoundStates.Add(SoundController.AssetName.footballTackleLoop, false);
        currentSoundStates.Add(SoundController.AssetName.doubleJump, false);
        currentSoundStates.Add(SoundController.AssetName.landing, false);
        currentSoundStates.Add(SoundController.AssetName.slidingLoop, false);
        currentSoundStates.Add(SoundController.AssetName.damage, false);

        currentSoundStates.Add(SoundController.AssetName.death, false);
        currentSoundStates.Add(SoundController.AssetName.wallRichochet, false);
        currentSoundStates.Add(SoundController.AssetName.airRunLoop, false);
        currentSoundStates.Add(SoundController.AssetName.wallLanding, false);
    }

    /// <summary>
    /// Stops the tackle, slide, sprint and air-run loops so only the plain run loop plays.
    /// </summary>
    public void PlayRun()
    {
        this.footballTackleLoop.Stop();
        this.slidingLoop.Stop();
        this.superRunLoop.Stop();
        this.airRunLoop.Stop();
        
        this.runLoop.Play(isMine);

        this.currentSoundStates[SoundController.AssetName.runLoop] = true;
    }

    /// <summary>
    /// Stops all five loops but marks nothing, so a stop is never sent through GetData.
    /// </summary>
    public void StopRun()
    {

        

        this.runLoop.Stop();
        this.footballTackleLoop.Stop();
        this.slidingLoop.Stop();
        this.superRunLoop.Stop();
        this.airRunLoop.Stop();
        this.superRunLoop.Stop();
    }

    /// <summary>
    /// Leaves airRunLoop playing; only PlayRun, PlayAirRun and StopRun stop that loop.
    /// </summary>
    public void PlaySprint()
    {
        this.footballTackleLoop.Stop();
        this.slidingLoop.Stop();
        this.runLoop.Stop();
        
        this.superRunLoop.Play(isMine);

        this.currentSoundStates[SoundController.AssetName.superRunLoop] = true;
    }

    public void PlayJump()
    {
        this.footballTackleLoop.Stop();
        this.slidingLoop.Stop();
        this.runLoop.Stop();
        this.superRunLoop.Stop();

        this.jump.Play(isMine);

        this.currentSoundStates[SoundController.AssetName.jump] = true;
    }

    /// <summary>
    /// StopRun first clears every loop, including an earlier air-run loop, before this one
    /// restarts.
    /// </summary>
    public void PlayAirRun()
    {
        StopRun();
        airRunLoop.Play(isMine);
        currentSoundStates[SoundController.AssetName.airRunLoop] = true;

    }

    /// <summary>
    /// Stops nothing, so it layers over whatever loop is playing.
    /// </summary>
    public void PlayWallLanding()
    {
        wallLanding.Play(isMine);
        currentSoundStates[SoundController.AssetName.wallLanding] = true;
    }

    public void PlayDoubleJump()
    {
        this.slidingLoop.Stop();
        this.runLoop.Stop();
        this.superRunLoop.Stop();

        this.doubleJump.Play(isMine);

        this.currentSoundStates[SoundController.AssetName.doubleJump] = true;
    }

    public void PlayTackle()
    {
        this.slidingLoop.Stop();
        this.runLoop.Stop();
        this.superRunLoop.Stop();

        this.footballTackleLoop.Play(isMine);

        this.currentSoundStates[SoundController.AssetName.footballTackleLoop] = true;
    }

    public void StopTackle()
    {
        this.footballTackleLoop.Stop();
    }

    public void PlayLanding()
    {
        

        landing.Play(isMine);

        this.currentSoundStates[SoundController.AssetName.landing] = true;
    }

    public void PlayDeath()
    {
        

        death.Play(isMine);

        

        this.currentSoundStates[SoundController.AssetName.death] = true;
    }

    public void PlaySliding()
    {
        footballTackleLoop.Stop();
        runLoop.Stop();
        superRunLoop.Stop();

        this.slidingLoop.Play(isMine);

        this.currentSoundStates[SoundController.AssetName.slidingLoop] = true;
    }

    public void PlayWallRichochet()
    {
        wallRichochet.Play(isMine);

        currentSoundStates[SoundController.AssetName.wallRichochet] = true;
    }

    /// <summary>
    /// Stops the run, sprint, slide and tackle loops, but not airRunLoop.
    /// </summary>
    public void PlayDamage()
    {
        this.slidingLoop.Stop();
        this.runLoop.Stop();
        this.superRunLoop.Stop();
        this.footballTackleLoop.Stop();

        this.damage.Play(isMine);

        this.currentSoundStates[SoundController.AssetName.damage] = true;
    }

    

    

    /// <summary>
    /// Collects each marked asset as a byte cast of its AssetName value, so every AssetName value
    /// must fit in a byte.
    /// </summary>
    public override object GetData()
    {

        List<byte> result = new List<byte>();
        foreach (KeyValuePair<SoundController.AssetName, bool> item in currentSoundStates)
        {
            if (item.Value)
            {
                result.Add((byte)item.Key);
            }
        }
        // Clearing here means a sound played several times between two GetData calls is reported
        // only once.
        ResetStates();

        return result;

    }

    public override void ReceiveData(object data)
    {
        // data must be a List<object>; anything else gives null and fails on Count. Each element
        // is unboxed to AssetName, so it must be a boxed AssetName or a boxed value of the enum's
        // underlying type.
        List<object> list = data as List<object>;
        for (int i=0; i<list.Count; i++ )
        {
            SoundController.AssetName asset = (SoundController.AssetName)list[i];
            // Entries replay in list order, and each Play method stops clashing loops, so the
            // later loop wins: runLoop then superRunLoop leaves only superRunLoop playing.
            // Replayed sounds also mark their flags, so they show up in this object's next
            // GetData.
            switch (asset)
            {
                case SoundController.AssetName.runLoop:
                    this.PlayRun();
                    break;
                case SoundController.AssetName.superRunLoop:
                    this.PlaySprint();
                    break;
                case SoundController.AssetName.jump:
                    this.PlayJump();
                    break;
                case SoundController.AssetName.footballTackleLoop:
                    this.PlayTackle();
                    break;
                case SoundController.AssetName.doubleJump:
                    this.PlayDoubleJump();
                    break;
                case SoundController.AssetName.landing:
                    this.PlayLanding();
                    break;
                case SoundController.AssetName.slidingLoop:
                    this.PlaySliding();
                    break;
                case SoundController.AssetName.damage:
                    this.PlayDamage();
                    break;
                case SoundController.AssetName.death:
                    this.PlayDeath();
                    break;
                case SoundController.AssetName.wallRichochet:
                    PlayWallRichochet();
                    break;
                case SoundController.AssetName.wallLanding:
                    PlayWallLanding();
                    break;
                case SoundController.AssetName.airRunLoop:
                    PlayAirRun();
                    break;
            }
        }
    }


}
