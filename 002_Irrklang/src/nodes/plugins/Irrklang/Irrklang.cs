/*
 * A vvvv node that, on each evaluation, starts looping playback of a fixed WAV file through one
 * IrrKlang engine unless it is already playing, then writes a debug log line.
 */
#region using

using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Utils.VMath;
using VVVV.Core.Logging;

#endregion using
using IrrKlang;

namespace VVVV.Nodes
{
	#region PluginInfo
	[PluginInfo(Name="Irrklang", Category="sound", Version="1", Help="Basic template with one value in/out", Tags="")]
	#endregion PluginInfo
	public class Irrklang : IPluginEvaluate
	{
		#region fields & pins
		/// <summary>
		/// One engine per node instance, created at construction and reused by every Evaluate call.
		/// </summary>
		IrrKlang.ISoundEngine engine = new IrrKlang.ISoundEngine();
		
		[Input("Input", DefaultString="hello c#")] 
		ISpread<string> FInput;

        [Import()]
        ILogger Flogger;
		#endregion fields & pins

		//called when data for any output pin is requested
		public void Evaluate(int SpreadMax)
		{
            // Evaluate runs repeatedly, so this check stops the looping sound from restarting each
            // time.
            if (!engine.IsCurrentlyPlaying(@"C:\test.wav"))
                engine.Play2D(@"C:\test.wav", true);
            // Flogger is filled by the MEF Import before evaluation, and this message is logged on
            // every call.
            Flogger.Log(LogType.Debug, "Logging to Renderer (TTY)");
		}
	}
}
