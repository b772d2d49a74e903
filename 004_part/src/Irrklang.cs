/*
 * Plays 3D-positioned sounds through an IrrKlang sound engine as a vvvv node, with one sound per
 * spread slice. Each Evaluate applies the listener, rolloff and doppler settings, starts a sound
 * for a slice when Play is set and no sound is tracked for that index, then updates the tracked
 * sound and reads back its length, position and finished state. The dictionary of sounds keyed by
 * slice index is the only state kept between frames. Seek, Stop and Stop All are applied after
 * that update.
 */
using System;
using System.Collections.Generic;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Utils.VMath;
using IrrKlang;


namespace VVVV.Nodes
{
    #region PluginInfo
    [PluginInfo(Name = "Irrklang", Category = "sound", Version = "1", Help = "Basic template with one value in/out", Tags = "")]
    #endregion PluginInfo
    public class Irrklang : IPluginEvaluate
    {

        #region pins
        //input pin declaration

        [Input("File",DefaultString="test.wav")]
        ISpread<string> FFile;
        [Input("Play")]
        ISpread<bool> FPlay;
        [Input("Stop")]
        ISpread<bool> FStop;
        [Input("Pause")]
        ISpread<bool> FPause;
        [Input("Play Position", DefaultValue = 1)]
        ISpread<float> FPlayPos;
        [Input("Seek Pos")]
        ISpread<bool> FSeekPos;
        [Input("Playback Speed", DefaultValue = 1)]
        ISpread<float> FPlaySpeed;
        [Input("Loop")]
        ISpread<bool> FLoop;
        [Input("volume", DefaultValue = 1)]
        ISpread<float> FVolume;
        [Input("Pos", DefaultValue = 0)]
        ISpread<VVVV.Utils.VMath.Vector3D> FPos;
        [Input("velocity", DefaultValue = 0)]
        ISpread<VVVV.Utils.VMath.Vector3D> FVelo;
        [Input("minimal distance",DefaultValue = 1)]
        ISpread<float> FmDist;
        [Input("Stop All")]
        ISpread<bool> FStopAll;
        [Input("View Pos", DefaultValue = 0)]
        ISpread<VVVV.Utils.VMath.Vector3D> FViewPos;
        [Input("View Dir", DefaultValue = 0)]
        ISpread<VVVV.Utils.VMath.Vector3D> FViewDir;
        [Input("Roll off factor", DefaultValue = 1)]
        ISpread<float> FRollOff;
        [Input("Dopler factor", DefaultValue = 1)]
        ISpread<float> FDoplerFactor;
        [Input("Dopler Distance Factor", DefaultValue = 1)]
        ISpread<float> FDoplerDistanceFactor;
        //output pin declaration
        [Output("length")]
        ISpread<double> Flength;
        [Output("finished")]
        ISpread<bool> FFinish;
        [Output("Play Pos")]
        ISpread<double> FCurrentPos;
        [Output("Driver use")]
        ISpread<string> FDriver;
        #endregion pins

        #region fields
        ISoundEngine FEngine;
        ISoundDeviceList Fdevice;
        /// <summary>
        /// Keyed by slice index. An entry exists from a non-null Play3D result until a frame sees
        /// that sound's Finished flag set.
        /// </summary>
        Dictionary<int, ISound> FSounds;
        #endregion fields
        #region initialize
        public Irrklang()
        {
            // One engine per node instance, shared by every slice.
            FEngine = new ISoundEngine();
            FSounds = new Dictionary<int, ISound>();
        }
        #endregion initialize

        public void Evaluate(int SpreadMax)
        {
            // Slices that have no tracked sound are not written below, so they keep whatever
            // values they held before.
            Flength.SliceCount = SpreadMax;
            FCurrentPos.SliceCount = SpreadMax;
            FFinish.SliceCount = SpreadMax;
            
            for (int i = 0; i < SpreadMax; ++i)
            {
                // Only slice 0 is used for the driver name, listener, rolloff and doppler inputs.
                // These are global to the node and are re-applied on every slice iteration.
                FDriver[0] = FEngine.Name;
                FEngine.SetListenerPosition(new IrrKlang.Vector3D((float)FViewPos[0].x, (float)FViewPos[0].y, (float)FViewPos[0].z), new IrrKlang.Vector3D((float)FViewDir[0].x, (float)FViewDir[0].y, (float)FViewDir[0].z));
                FEngine.SetRolloffFactor(FRollOff[0]);
                FEngine.SetDopplerEffectParameters(FDoplerFactor[0], FDoplerDistanceFactor[0]);
                //create Sound
                if (FPlay[i] && FSounds.ContainsKey(i) == false)
                {
                    // A null result stores nothing, so while Play stays true the start is retried
                    // on the next frame.
                    ISound Sound =  FEngine.Play3D(FFile[i], (float)FPos[i].x, (float)FPos[i].y, (float)FPos[i].z, FLoop[i] );
                    
                    if (Sound != null)
                    {
                        FSounds.Add(i, Sound);
                    }
                }
                //check Sound
                if (FSounds.ContainsKey(i))
                {
                    FSounds[i].Position = new IrrKlang.Vector3D((float)FPos[i].x, (float)FPos[i].y, (float)FPos[i].z);
                    FSounds[i].MinDistance = FmDist[i];
                    FSounds[i].PlaybackSpeed = FPlaySpeed[i];
                    FSounds[i].Volume = FVolume[i];
                    FSounds[i].Paused = FPause[i];
                    FSounds[i].Velocity = new IrrKlang.Vector3D((float)FVelo[i].x, (float)FVelo[i].y, (float)FVelo[i].z);
                    // PlayLength and PlayPosition are in milliseconds and are divided by 1000 to
                    // give seconds. For example, 2500 ms becomes 2.5.
                    Flength[i] = FSounds[i].PlayLength / 1000d;
                    FCurrentPos[i] = (FSounds[i].PlayPosition/1000d);
                    FFinish[i] = FSounds[i].Finished;
                    
                    // Removing the finished sound lets Play start a new one. If Play is still
                    // true, this happens on the next frame.
                    if(FSounds[i].Finished == true)
                    {
                        FSounds.Remove(i);
                        FCurrentPos[i] = 0;
                    }
                }
                //Seek Position
                if (FSeekPos[i] && FSounds.ContainsKey(i))
                {
                    // Converts the seek input from seconds to milliseconds. For example, 1.5
                    // becomes 1500.
                    FSounds[i].PlayPosition = (uint)(FPlayPos[i] * 1000d);
                }
                //stoping sounds
                if(FStop[i] && FSounds.ContainsKey(i))
                {
                    // The dictionary entry stays in place until a later frame's check sees
                    // Finished.
                    FSounds[i].Stop();
                }
                // This is tested for each slice, so any true slice stops every sound in the
                // engine, including sounds started earlier in this loop.
                if (FStopAll[i] == true)
                {
                    FEngine.StopAllSounds();
                }
            }   
      
        }
    }
}
