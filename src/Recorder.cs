/*
 * Records a fixed number of frames of transform poses, sprite visibility, game time, frame delta
 * and one sound per frame into parallel ring buffers, then plays them back by index. Objects are
 * registered with AddObject. Record writes each frame at writePos, RecordAudioClip attaches that
 * frame's sound, and RecordNextFrame advances and wraps the slot. After a wrap, PlaybackNormalize
 * unrolls the ring so index 0 holds the oldest frame. The Playback methods then move readPos and
 * push the stored values back onto the live transforms and audio sources, while SaveObjects and
 * RestoreObjects keep a separate one-shot snapshot of live state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Recorder : MonoBehaviour
{

    /// <summary>
    /// One slot per recorded frame; a null entry means no sound starts on that frame. Entries point
    /// into audioSources, so several frames can share one source.
    /// </summary>
    AudioSource[] audio=new AudioSource[Defs.recordFrames];
    float[] audioVolume=new float[Defs.recordFrames];
    float[] time=new float[Defs.recordFrames];
    /// <summary>
    /// Delta time stored with each frame; PlaybackGetDelayOfFrame hands it back as the wait before
    /// stepping to the next frame.
    /// </summary>
    float[] frameTime=new float[Defs.recordFrames];
    public List<RecordObject> objects;
    public List<AudioSource> audioSources;
    public bool record;
    /// <summary>
    /// Slot the current frame is written to. After RecordNextFrame it is the next slot to fill,
    /// which after a wrap holds the oldest frame.
    /// </summary>
    public int writePos;
    public int readPos;
    /// <summary>
    /// Ring capacity, reset to Defs.recordFrames; every wrapped index is taken modulo this value.
    /// </summary>
    public int size;
    /// <summary>
    /// Set when writePos first wraps to 0. From then on the buffer is full, and the end-of-playback
    /// checks use writePos itself instead of writePos-1.
    /// </summary>
    public bool wrapped;
    /// <summary>
    /// Cleared on each RecordNextFrame, so PlaybackNormalize reorders at most once per recorded
    /// frame.
    /// </summary>
    bool normalized;
    public bool playbackMode;
    public float lastDeltaTime;

    void Awake()
    {
        objects=new List<RecordObject>();
        audioSources=new List<AudioSource>();

        Reset();
    }

    /// <summary>
    /// Attaches a clip to the current write slot, and null clips or zero volume record nothing. A
    /// later call in the same frame overwrites the earlier one, because each slot holds one source.
    /// </summary>
    public void RecordAudioClip(AudioClip audioClip,float volume=1.0f)
    {
        if (audioClip==null) return;
        if (volume==0) return;

        //Double
        foreach (AudioSource aSource in audioSources)
        {
            // A source that already has this clip is reused, so each distinct clip gets one
            // AudioSource component on this GameObject.
            if (aSource.clip==audioClip)
            {
                audio[writePos]=aSource;
                audioVolume[writePos]=volume;
                return;
            }
        }

        AudioSource newAudioSource;
        // New clips get their own source that does not play on its own; it starts only through
        // PlaybackCurrentAudioFrame.
        newAudioSource=this.gameObject.AddComponent<AudioSource>();
        newAudioSource.clip=audioClip;
        newAudioSource.playOnAwake=false;
        newAudioSource.loop=false;
        audioSources.Add(newAudioSource);

        audio[writePos]=newAudioSource;
        audioVolume[writePos]=volume;
    }

    public void AddObject(Transform transform, RecordObject.RecordFlags recordFlags = RecordObject.RecordFlags.RecordDefaults)
    {
        RecordObject ro=new RecordObject();

        ro.transform=transform;
        ro.recordFlags=recordFlags;

        // The visibility array is created only when the flag is set and a SpriteRenderer exists.
        // Record and playback test spriteRenderer for null, so objects without one skip
        // visibility.
        if ((recordFlags & RecordObject.RecordFlags.RecordSpriteRendererActive) != 0)
        {
            ro.spriteRenderer=transform.GetComponent<SpriteRenderer>();
            if (ro.spriteRenderer!=null)
            {
                ro.spriteRendererActive=new bool[Defs.recordFrames];
            }
        }

        objects.Add(ro);

    }

    public void Reset()
    {
        writePos=0;
        readPos=0;
        size=Defs.recordFrames;
        wrapped=false;
        normalized=false;
        lastDeltaTime=0;

        // Only slot 0 is cleared here. RecordNextFrame clears each later slot as it enters it, so
        // sounds left from an earlier recording are not replayed.
        audio[writePos]=null;
    }


    /// <summary>
    /// Overwrites slot writePos for every registered object; call it before RecordNextFrame, which
    /// moves on to the next slot.
    /// </summary>
    public void Record(float gameTime, float deltaTime)
    {
        foreach (RecordObject ro in objects)
        {
            ro.position[writePos]=ro.transform.position;
            ro.rotation[writePos]=ro.transform.rotation;
            if (ro.spriteRenderer!=null)
            {
                ro.spriteRendererActive[writePos]=ro.spriteRenderer.enabled;
            }
        }
        time[writePos]=gameTime;
        frameTime[writePos]=deltaTime;
    }

    public void RecordNextFrame()
    {
        writePos++;
        if (writePos==size)
        {
            writePos=0;
            wrapped=true;
        }
        normalized=false;

        // The slot just entered may still hold a sound from one lap earlier. Clearing it keeps the
        // slot silent unless RecordAudioClip is called during this frame.
        audio[writePos]=null;
    }
    
    public void PlaybackCurrentAudioFrame()
    {
        if (audio[readPos]!=null)
        {
            // Volume is set per frame, which also undoes PlaybackMuteAllAudioClips for each source
            // that is replayed afterwards.
            audio[readPos].volume=audioVolume[readPos];
            audio[readPos].Play();
        }
    }

    public void PlaybackCurrentFrame()
    {
        foreach (RecordObject ro in objects)
        {
            ro.transform.position=ro.position[readPos];
            ro.transform.rotation=ro.rotation[readPos];
            
            if (ro.spriteRenderer!=null)
            {
                ro.spriteRenderer.enabled=ro.spriteRendererActive[readPos];
            }
        }
    }

    /// <summary>
    /// Unrolls the ring so the slot at writePos, the oldest after a wrap, becomes index 0. Example
    /// with size 4 and writePos 1: old slots 1,2,3,0 become 0,1,2,3. It allocates fresh arrays; a
    /// second call before the next recorded frame leaves the buffer as it is.
    /// </summary>
    public void PlaybackNormalize()
    {
        if (!wrapped || normalized) return;
        
        int offset=writePos;
        
        foreach (RecordObject ro in objects)
        {
            Vector3[] tempPos=new Vector3[Defs.recordFrames];
            Quaternion[] tempRot=new Quaternion[Defs.recordFrames];
            bool[] tempSpriteRendererActive=null;
            if (ro.spriteRenderer!=null)
                tempSpriteRendererActive=new bool[Defs.recordFrames];
            
            for (int i=0; i < size; i++)
            {
                tempPos[i]=ro.position[(offset+i)%size];
                tempRot[i]=ro.rotation[(offset+i)%size];
                if (ro.spriteRenderer!=null)
                {
                    tempSpriteRendererActive[i]=ro.spriteRendererActive[(offset+i)%size];
                }
            }
            
            ro.position=tempPos;
            ro.rotation=tempRot;
            if (ro.spriteRenderer!=null)
            {
                ro.spriteRendererActive=tempSpriteRendererActive;
            }
        }
        
        AudioSource[] tempAudio=new AudioSource[Defs.recordFrames];
        float[] tempAudioVolume=new float[Defs.recordFrames];
        float[] tempTime=new float[Defs.recordFrames];
        float[] tempFrameTime=new float[Defs.recordFrames];
        for (int i=0; i < size; i++)
        {
            tempAudio[i]=audio[(offset+i)%size];
            tempAudioVolume[i]=audioVolume[(offset+i)%size];
            tempTime[i]=time[(offset+i)%size];
            tempFrameTime[i]=frameTime[(offset+i)%size];
        }
        audio=tempAudio;
        audioVolume=tempAudioVolume;
        time=tempTime;
        frameTime=tempFrameTime;
        
        // After unrolling, the newest frame sits at size-1. Because wrapped stays true,
        // PlaybackNext and PlaybackGetDelayOfFrame stop there.
        writePos=size-1;
        normalized=true;
    }

    public void PlaybackPrev()
    {
        // Stops at frame 0, but still reapplies that frame and replays its sound.
        if (readPos>0)
            readPos--;
        PlaybackCurrentFrame();
        PlaybackCurrentAudioFrame();
    }

    public void PlaybackStopAllAudioClips()
    {
        foreach (AudioSource aSource in audioSources)
        {
            aSource.Stop();
        }
    }

    public void PlaybackMuteAllAudioClips()
    {
        foreach (AudioSource aSource in audioSources)
        {
            // Only the volume is zeroed, so sounds keep playing silently until they are stopped or
            // the next played frame sets their volume again.
            aSource.volume=0.0f;
        }
    }

    /// <summary>
    /// Returns true at the last frame, with nextTime set to 0; otherwise nextTime is the delta
    /// stored with the current frame. Unwrapped, the last frame is writePos-1: recording five
    /// frames leaves writePos at 5, so index 4 ends playback.
    /// </summary>
    public bool PlaybackGetDelayOfFrame(out float nextTime)
    {
        bool end=false;
        nextTime=0;

        if (wrapped)
        {
            if (readPos >= writePos)
            {
                end=true;
            }
        }
        else
        {
            if (readPos >= (writePos-1))
            {
                end=true;
            }
        }
        if (end) return true;

        nextTime=frameTime[readPos];
        return false;
    }

    /// <summary>
    /// Advances one frame unless already at the last one, in which case it returns true; the end
    /// test is the same as in PlaybackGetDelayOfFrame. The current frame is applied either way, and
    /// its sound plays only with autoPlayback, so manual stepping stays silent.
    /// </summary>
    public bool PlaybackNext(bool autoPlayback = false)
    {
        bool end=false;
        if (wrapped)
        {
            if (readPos < writePos)
            {
                readPos++;
            }
            else
            {
                end=true;
            }
        }
        else
        {
            if (readPos < (writePos-1))
            {
                readPos++;
            }
            else
            {
                end=true;
            }
        }

        PlaybackCurrentFrame();
        
        if (autoPlayback)
            PlaybackCurrentAudioFrame();

        return end;
    }

    public float PlaybackGameTime()
    {
        return time[readPos];
    }

    public float PlaybackGameTime(int frame)
    {
        return time[frame];
    }
    
    public void PlaybackRewind()
    {
        readPos=0;
        PlaybackCurrentFrame();
        PlaybackCurrentAudioFrame();
    }

    public void PlaybackSeek(int position)
    {
        // Mathf.Max keeps the bound at 0 when nothing has been recorded. The frame is applied
        // without its sound.
        int last=wrapped ? writePos : Mathf.Max(0, writePos-1);
        if (position>last) position=last;
        readPos=position;
        PlaybackCurrentFrame();
    }

    public int PlaybackPosition()
    {
        return (readPos);
    }
    public int PlaybackSize()
    {
        // Counted from writePos alone, without checking wrapped: writePos 5 gives 4.
        int size=writePos-1;
        if (size<0) size=0;
        return (size);
    }

    /// <summary>
    /// Unwrapped, this matches PlaybackSize; once wrapped, it reports the full capacity.
    /// </summary>
    public int RecordSize()
    {
        int size;
        if (wrapped == false)
        {
            size=(writePos-1);
        }
        else
        {
            size=this.size;
        }
        if (size<0) size=0;
        return (size);
    }





    /// <summary>
    /// Snapshot of live state, kept apart from the ring buffer. Velocities are saved only for
    /// objects flagged SavePhysics that have a Rigidbody, and RestoreObjects applies the same test.
    /// </summary>
    public void SaveObjects()
    {
        foreach (RecordObject ro in objects)
        {
            ro.savedPosition=ro.transform.position;
            ro.savedRotation=ro.transform.rotation;

            if (((ro.recordFlags & RecordObject.RecordFlags.SavePhysics) != 0) && (ro.transform.GetComponent<Rigidbody>()))
            {
                ro.savedPhysicsAngularVelocity=ro.transform.GetComponent<Rigidbody>().angularVelocity;
                ro.savedPhysicsVelocity=ro.transform.GetComponent<Rigidbody>().velocity;
            }
        }
    }
    
    public void RestoreObjects()
    {
        foreach (RecordObject ro in objects)
        {
            ro.transform.position=ro.savedPosition;
            ro.transform.rotation=ro.savedRotation;

            if (((ro.recordFlags & RecordObject.RecordFlags.SavePhysics) != 0) && (ro.transform.GetComponent<Rigidbody>()))
            {
                ro.transform.GetComponent<Rigidbody>().angularVelocity=ro.savedPhysicsAngularVelocity;
                ro.transform.GetComponent<Rigidbody>().velocity=ro.savedPhysicsVelocity;
            }
        }
    }
}
