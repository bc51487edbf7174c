/*
 * Pushes a rigidbody forward along z with a force built from the audio visualizer's frequency
 * bands, scaled by a curve over song progress plus the tempo. Update runs this only while
 * locomotion is enabled or the test flag is set, and each step also picks one of three particle
 * sets by speed. A beat listener registered in Start records the time and z distance between
 * beats. Reset stops the body, turns every particle set off and puts the body back at its starting
 * z.
 */
using UnityEngine;
using ParticlePlayground;

public class Locomotion : MonoBehaviour, IVisTriggerTarget
{

    /// <summary>
    /// Set in Awake; Manager and RailGenerator reach this component through it.
    /// </summary>
    public static Locomotion instance;

    public enum motionType {
        Forward = 0,
        Ascending,
        Descending
    }

    public enum particleSpeedTypes
    {
        disabled =0,
        low,
        medium,
        high
    }

    /// <summary>
    /// Assigned in Start, and RailGenerator reads its z position every frame.
    /// </summary>
    public Transform trans;

    public AudioSource _musicRef;

    public float multiplier;
    public float multiplierMax;

    /// <summary>
    /// Local z captured in Start and restored by Reset.
    /// </summary>
    private float startPos;

    public float audioVector;
    /// <summary>
    /// Both the starting value of audioVector and the number of seconds without a beat after which
    /// audioVector falls back to it.
    /// </summary>
    private float audioVectorMax = 3f;

    public Rigidbody _rigidbody;

    public bool locomotionEnabled = false;

    public bool testLocomotion;

    public float testLocomotionForce = 500f;

    public float mediumSpeedThreshold;
    public float highSpeedThreshold;

    /// <summary>
    /// Starts at low rather than disabled, so the disabled call in Start differs from it and
    /// actually stops every emitter.
    /// </summary>
    public particleSpeedTypes particleSpeed = particleSpeedTypes.low;

    public PlaygroundParticlesC[] _lowSpeedParticles;
    public PlaygroundParticlesC[] _mediumSpeedParticles;
    public PlaygroundParticlesC[] _highSpeedParticles;

    private Vector3 offset;

    //--- playback debug ---//

    public float percentOfSongPlayed;

    /// <summary>
    /// Time of the previous beat, compared with the next beat and with Time.time in DoLocomotion.
    /// </summary>
    float bpmCall;
    float bpmAnswer;

    private float lastUpdateZPos;
    public float distanceTravelledBetweenUpdate;

    void Awake()
    {
        instance = this;

        audioVector = audioVectorMax;
    }

	void Start ()
    {
        trans = transform;

        startPos = trans.localPosition.z;

        // Beat changes arrive here; UpdateIntervalTiming ignores the calls that are not beats.
        VisualizerFrequencyReporter.instance.onBeatChange.AddListener(UpdateIntervalTiming);

        SwitchParticleTypes(particleSpeedTypes.disabled);
    }

    public void SetMotionType(motionType mt)
    {
        // Only the x rotation changes, and y and z keep their values.
        Vector3 eA = trans.localEulerAngles;
        switch (mt)
        {
            case motionType.Forward:
                eA.x = 0f;
                break;
            case motionType.Ascending:
                
                   eA.x = 90f;
                
                
                break;
            case motionType.Descending:
                eA.x = -90f;
                break;
        }

        trans.localEulerAngles = eA;
    }

    public void EnableLocomotion(bool setTo)
    {
        locomotionEnabled = setTo;

    }

	void Update ()
    {
        
        if (locomotionEnabled || testLocomotion)
        {
            DoLocomotion();
        }

        if (Input.GetKey(KeyCode.Tab))
        {
            VisualizerFrequencyReporter.instance._rhythmTool.DrawDebugLines();
        }
    }

    void DoLocomotion()
    {
		// The force is multiplied by 30 on frames where the reporter flags a change.
		float tMod = 1;
		if(VisualizerFrequencyReporter.instance.isChange)
		{
			tMod = 30f;
		}

		// Ranks below 1 are raised to 1, so a rank never shrinks a band's strength: strength 0.4
		// with rank 3 gives 1.2, and with rank 0 gives 0.4.
		float mid = (VisualizerFrequencyReporter.instance.midStrength) * Mathf.Max(VisualizerFrequencyReporter.instance.midRank,1);
        float lowMid = (VisualizerFrequencyReporter.instance.lowStrength) * Mathf.Max (VisualizerFrequencyReporter.instance.lowRank, 1);

        // Scaled by deltaTime. For example, high 0.2, mid 1.2 and lowMid 0.6 at deltaTime 0.02
        // give 0.04 before the multiplier.
        float force = Time.deltaTime * (VisualizerFrequencyReporter.instance.highStrength + mid + lowMid);
        float forceMod = force * (GetCurrentMultiplier()) * tMod;
        if (testLocomotion)
        {
                // Test mode pushes with the same fixed force every frame and ignores the audio.
                _rigidbody.AddForce(new Vector3(0f, 0, testLocomotionForce));
        }
        else
        {
            _rigidbody.AddForce(new Vector3(0f, 0, forceMod));
        }
        // If no beat has arrived within audioVectorMax seconds, audioVector returns to that
        // maximum.
        if (Time.time - bpmCall > audioVectorMax)
        {
            audioVector = audioVectorMax;
        }

        ProcessParticles();
    }

    void ProcessParticles()
    {
        float vel = _rigidbody.velocity.magnitude;
        // A speed exactly equal to a threshold matches no branch, so the current particle set
        // stays on.
        if(vel < mediumSpeedThreshold)
        {
            SwitchParticleTypes(particleSpeedTypes.low);
        }
        else if(vel > mediumSpeedThreshold && vel < highSpeedThreshold)
        {
            SwitchParticleTypes(particleSpeedTypes.medium);
        }
        else if(vel > highSpeedThreshold)
        {
            SwitchParticleTypes(particleSpeedTypes.high);
        }
    }

    float GetCurrentMultiplier()
    {
        // Song progress as a fraction of the clip length, from 0 to 1.
        percentOfSongPlayed = _musicRef.time / _musicRef.clip.length;

        float percentage;
        // Builds a triangle: percentage climbs from 0 to 1 over the first half and falls back to 0
        // over the second. Both 25% and 75% give 0.5, so the lerp reaches multiplierMax at
        // mid-song.
        if (percentOfSongPlayed < 0.5f)
        {
            percentage = (percentOfSongPlayed * 2);
            
        }
        else
        {
            percentage = 2-((percentOfSongPlayed) * 2);
        }

        float v = Mathf.Lerp(multiplier, multiplierMax, percentage);
        // The tempo is added after the lerp as a flat amount, so a lerp of 4 at 120 BPM gives 124.
        v += AudioManager.instance._rhythmTool.BPM;
        return v;
    }

    void UpdateIntervalTiming(bool isBeat)
    {
        if (!isBeat)
        {
            return;
        }

        bpmAnswer = Time.time;

        // Seconds since the previous beat. On the first beat bpmCall is 0, so this is the time
        // since startup.
        audioVector = bpmAnswer - bpmCall;

        bpmCall = bpmAnswer;

        // World z travelled since the last beat, measured from 0 on the first beat.
        distanceTravelledBetweenUpdate = trans.position.z - lastUpdateZPos;
        lastUpdateZPos = trans.position.z;

    }

	public void OnTriggered(float current, float previous, float difference, float adjustedDifference)
	{
	}

    public void Reset()
    {
        EnableLocomotion(false);
        SwitchParticleTypes(particleSpeedTypes.disabled);
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;
        // Sleeping after zeroing the velocities keeps the body still until a force wakes it.
        _rigidbody.Sleep();
        Vector3 p = trans.localPosition;
        p.z = startPos;
        // Only z is restored, and x and y keep their current values.
        trans.localPosition = p;
    }

    public void SwitchParticleTypes(particleSpeedTypes setTo)
    {
        // Returns early when this set is already active, which skips repeated Emit calls.
        if(particleSpeed == setTo)
        {
            return;
        }

        switch (setTo)
        {
            case particleSpeedTypes.disabled:
                SetParticlesEmit(_lowSpeedParticles, false);
                SetParticlesEmit(_mediumSpeedParticles, false);
                SetParticlesEmit(_highSpeedParticles, false);
                break;
            case particleSpeedTypes.low:
                SetParticlesEmit(_lowSpeedParticles, true);
                SetParticlesEmit(_mediumSpeedParticles, false);
                SetParticlesEmit(_highSpeedParticles, false);
                break;
            case particleSpeedTypes.medium:
                SetParticlesEmit(_lowSpeedParticles, false);
                SetParticlesEmit(_mediumSpeedParticles, true);
                SetParticlesEmit(_highSpeedParticles, false);
                break;
            case particleSpeedTypes.high:
                SetParticlesEmit(_lowSpeedParticles, false);
                SetParticlesEmit(_mediumSpeedParticles, false);
                SetParticlesEmit(_highSpeedParticles, true);
                break;
        }
        particleSpeed = setTo;
    }

    public void SetParticlesEmit(PlaygroundParticlesC[] particles,bool setTo)
    {
        foreach(PlaygroundParticlesC p in particles)
        {
            p.Emit(setTo);
        }
    }
}
