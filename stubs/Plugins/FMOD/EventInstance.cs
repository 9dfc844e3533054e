// Stands in for FMOD.Studio.EventInstance, ParameterInstance and the FMOD result/state enums of the FMOD Studio
// API: a playback state machine driven by the frame count, and parameter values kept. No audio.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public class ParameterInstance
    {
        float value;

        public RESULT setValue(float value)
        {
            this.value = value;
            return RESULT.OK;
        }

        public RESULT getValue(out float value)
        {
            value = this.value;
            return RESULT.OK;
        }
    }

    /// <summary>
    /// start() -> STARTING, PLAYING from the next frame on (start while playing restarts it);
    /// stop(ALLOWFADEOUT) -> STOPPING, STOPPED from the next frame on; stop(IMMEDIATE) -> STOPPED.
    /// After release() every call answers ERR_INVALID_HANDLE.
    /// </summary>
    public class EventInstance
    {
        readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();
        PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        int changedFrame;
        bool released;
        bool paused;

        public RESULT start()
        {
            return Change(PLAYBACK_STATE.STARTING);
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (released)
                return RESULT.ERR_INVALID_HANDLE;
            Settle();
            if (state != PLAYBACK_STATE.STOPPED)
                Change(mode == STOP_MODE.ALLOWFADEOUT ? PLAYBACK_STATE.STOPPING : PLAYBACK_STATE.STOPPED);
            return RESULT.OK;
        }

        public RESULT release()
        {
            released = true;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (released)
                return RESULT.ERR_INVALID_HANDLE;
            this.paused = paused;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            Settle();
            state = this.state;
            return released ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>Any parameter name is known: the event descriptions are not here.</summary>
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            instance = null;
            if (released)
                return RESULT.ERR_INVALID_HANDLE;
            if (!parameters.TryGetValue(name, out instance))
            {
                instance = new ParameterInstance();
                parameters[name] = instance;
            }
            return RESULT.OK;
        }

        RESULT Change(PLAYBACK_STATE newState)
        {
            if (released)
                return RESULT.ERR_INVALID_HANDLE;
            state = newState;
            changedFrame = Time.frameCount;
            return RESULT.OK;
        }

        void Settle()
        {
            if (Time.frameCount == changedFrame)
                return;
            if (state == PLAYBACK_STATE.STARTING)
                state = PLAYBACK_STATE.PLAYING;
            else if (state == PLAYBACK_STATE.STOPPING)
                state = PLAYBACK_STATE.STOPPED;
        }
    }
}
