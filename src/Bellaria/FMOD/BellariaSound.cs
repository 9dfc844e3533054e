/*
 * Wraps one FMOD Studio event instance and its optional named parameters. Init finds the event by
 * path, looks up each requested parameter once, keeps the handles beside their names, optionally
 * starts playback, and registers the wrapper with the scene's SoundManager. Later calls reach a
 * parameter by name, through a linear search of the names, or implicitly as the first parameter,
 * while playback calls go straight to the stored instance.
 */
using UnityEngine;
using Bellaria;
using FMOD.Studio;

namespace Bellaria.FMOD
{
    public class BellariaSound{

        private string _assetPath{get;set;}
        private global::FMOD.Studio.EventInstance _sound{get;set;}
        private string[] _parameterNames {get;set;}
        /// <summary>
        /// Same length and order as _parameterNames, so index i in one pairs with index i in the
        /// other; both stay null when no parameters were given.
        /// </summary>
        private global::FMOD.Studio.ParameterInstance[] _parameters {get;set;}

        private SoundManager _soundManager {get;set;}
        private float Value{get;set;}
        public bool IsUpdated{get;set;}

        public BellariaSound(FMODAsset asset){
            Init(asset.path, null, false);
        }
        public BellariaSound(string assetPath){
            Init(assetPath, null, false);
        }
        public BellariaSound(FMODAsset asset, string parameter){
            Init(asset.path, new string[]{parameter}, false);
        }
        public BellariaSound(FMODAsset asset, string parameter, bool startImmediatly){
            Init(asset.path, new string[]{parameter}, startImmediatly);
        }
        public BellariaSound(FMODAsset asset, bool startImmediatly, params string[] parameters){
            Init(asset.path, parameters, startImmediatly);
        }

        /// <summary>
        /// Every constructor ends up here; the asset-only and path-only constructors pass no
        /// parameters, so the parameter-based calls need one of the other overloads.
        /// </summary>
        void Init(string assetPath, string[] parameters, bool startImmediatly){
            _assetPath = assetPath;
            _sound = FMOD_StudioSystem.instance.GetEvent(assetPath);

            if(parameters != null){
                _parameters = new ParameterInstance[parameters.Length];
                _parameterNames = new string[parameters.Length];
                for (int i = 0; i < parameters.Length; i++) {
                    _parameterNames[i] = parameters[i];

                    ParameterInstance tmpParameter;
                    _sound.getParameter(parameters[i], out tmpParameter);
                    _parameters[i] = tmpParameter;
                }
            }


            if(startImmediatly){
                _sound.start();
            }

            // Registration happens whether or not the event was started.
            UpdateManager();
        }

        /// <summary>
        /// With forcePlay true the event is started whatever its state, which restarts it if it is
        /// already playing; with false it starts only when not PLAYING, so a running loop carries
        /// on uninterrupted.
        /// </summary>
        public void Start(bool forcePlay = true){
            PLAYBACK_STATE playState;
            _sound.getPlaybackState(out playState);


            if(forcePlay){
                _sound.start();
            }else{
                if(playState != PLAYBACK_STATE.PLAYING){
                    _sound.start();
                }
            }
        }
        /// <summary>
        /// Writes the first parameter before starting, so a sound built with one parameter can be
        /// set and triggered in one call.
        /// </summary>
        public void Start(float parameterValue, bool forcePlay = true){
            _parameters[0].setValue(parameterValue);
            Start(forcePlay);
        }

        /// <summary>
        /// Finds the position of the name in _parameterNames and reads the handle at the same
        /// position in _parameters.
        /// </summary>
        public float GetParameterValue(string parameterName){
            int i = 0;
            for (int j = 0; j < _parameterNames.Length; j++) {
                if(parameterName == _parameterNames[j]){
                    break;
                }
                i++;
            }
            float outValue;
            _parameters[i].getValue(out outValue);

            return outValue;

        }
        /// <summary>
        /// Targets index 0, the first parameter name passed to the constructor.
        /// </summary>
        public void SetParameter(float value){
            _parameters[0].setValue(value);            
        }
        public void SetParameter(float value, string parameterName){
            int i = 0;
            for (int j = 0; j < _parameterNames.Length; j++) {
                if(parameterName == _parameterNames[j]){
                    break;
                }
                i++;
            }
            _parameters[i].setValue(value);
        }

        /// <summary>
        /// Stops with the chosen mode, then releases the FMOD instance.
        /// </summary>
        public void StopAndRelease(bool allowFadeout = true){
            Stop (allowFadeout);
            _sound.release ();
        }

        public void Pause(bool value){
            _sound.setPaused(value);
        }

        
        public void Stop(bool allowFadeout = true){
            if(_sound != null){
                STOP_MODE stopMode = allowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE;
                _sound.stop(stopMode);
            }
        }

        public PLAYBACK_STATE GetPlaybackState(){
            PLAYBACK_STATE state;
            _sound.getPlaybackState(out state);
            return state;
        }

        /// <summary>
        /// Fires a separate, untracked instance of the same event path at the world origin,
        /// independent of _sound and its parameter values.
        /// </summary>
        public void PlayOneShot(){
            FMOD_StudioSystem.instance.PlayOneShot(_assetPath, Vector3.zero);
        }

        void PlaySound(EventInstance sound){
            sound.start();
        }

        /// <summary>
        /// The scene lookup runs only while no SoundManager is cached; if none is found, the sound
        /// is simply not registered.
        /// </summary>
        void UpdateManager(){
            if(_soundManager == null){
                _soundManager = GameObject.FindObjectOfType<SoundManager>();
            }
            if(_soundManager != null){
                _soundManager.AddSound(this);
            }
        }

    }
}
