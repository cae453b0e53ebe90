// Stand-in for the FMOD Studio API (namespace FMOD.Studio): event instances and VCAs keep their state, no audio output (an event start and a VCA volume change are printed).
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    // A handle: copies of the struct share one instance, as FMOD handles do.
    public struct EventInstance
    {
        private readonly EventInstanceData data;

        internal static EventInstance Create(string path)
        {
            return new EventInstance(new EventInstanceData { path = path });
        }

        private EventInstance(EventInstanceData data)
        {
            this.data = data;
        }

        public bool isValid()
        {
            return data != null && !data.destroyed;
        }

        /// <summary>
        /// The state goes straight to PLAYING, where FMOD Studio reports STARTING until the system
        /// updates; nothing here ever ends an event on its own, so it stays PLAYING until stop is
        /// called.
        /// </summary>
        public RESULT start()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.state = PLAYBACK_STATE.PLAYING;
            // No audio output: the start of an event is what one hears, so it is printed.
            UnityEngine.Debug.Log("[FMOD] start " + data.path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // No fade is authored here, so both modes end the event at once.
            data.state = PLAYBACK_STATE.STOPPED;
            if (data.released)
            {
                data.destroyed = true;
            }
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // A released instance goes away once it is stopped.
            data.released = true;
            if (data.state == PLAYBACK_STATE.STOPPED)
            {
                data.destroyed = true;
            }
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            if (!isValid())
            {
                state = PLAYBACK_STATE.STOPPED;
                return RESULT.ERR_INVALID_HANDLE;
            }
            state = data.state;
            return RESULT.OK;
        }

        public RESULT triggerCue()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // A cue lets the timeline pass a sustain point.
            if (data.state == PLAYBACK_STATE.SUSTAINING)
            {
                data.state = PLAYBACK_STATE.PLAYING;
            }
            return RESULT.OK;
        }

        /// <summary>
        /// Any name is accepted and stored, where FMOD rejects a name the event does not define.
        /// </summary>
        public RESULT setParameterValue(string name, float value)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (name == null)
            {
                return RESULT.ERR_INVALID_PARAM;
            }
            data.parameters[name] = value;
            return RESULT.OK;
        }

        /// <summary>
        /// A parameter that was never set here gives ERR_EVENT_NOTFOUND, where FMOD returns its
        /// authored value; finalvalue is simply the set value, with no automation or modulation.
        /// </summary>
        public RESULT getParameterValue(string name, out float value, out float finalvalue)
        {
            value = 0f;
            finalvalue = 0f;
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (name == null || !data.parameters.TryGetValue(name, out value))
            {
                return RESULT.ERR_EVENT_NOTFOUND;
            }
            finalvalue = value;
            return RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = new EventDescription(isValid() ? data.path : null);
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.attributes = attributes;
            return RESULT.OK;
        }

        private sealed class EventInstanceData
        {
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            public string path;
            public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
            public ATTRIBUTES_3D attributes;
            public bool released;
            public bool destroyed;
        }
    }

    // A handle to the one VCA of a path.
    public struct VCA
    {
        private readonly VCAData data;

        internal static VCA Create(string path)
        {
            return new VCA(new VCAData { path = path });
        }

        private VCA(VCAData data)
        {
            this.data = data;
        }

        public bool isValid()
        {
            return data != null;
        }

        public RESULT setVolume(float volume)
        {
            if (data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.volume = volume;
            UnityEngine.Debug.Log("[FMOD] " + data.path + " volume " + volume);
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume, out float finalvolume)
        {
            volume = 0f;
            finalvolume = 0f;
            if (data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            volume = data.volume;
            finalvolume = data.volume < 0f ? 0f : data.volume;
            return RESULT.OK;
        }

        private sealed class VCAData
        {
            public string path;
            public float volume = 1f;
        }
    }

    // What an event instance was made from; its path names it.
    public struct EventDescription
    {
        private readonly string path;

        internal EventDescription(string path)
        {
            this.path = path;
        }

        public RESULT getPath(out string path)
        {
            path = this.path;
            return this.path != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }
}
