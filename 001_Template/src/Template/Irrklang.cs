/*
 * Each evaluation starts looping playback of a fixed WAV file through an IrrKlang engine unless
 * that file is already playing, then logs a debug line.
 */
namespace VVVV.Nodes
{
	using System;
	using System.ComponentModel.Composition;

	using VVVV.PluginInterfaces.V1;
	using VVVV.PluginInterfaces.V2;

	using VVVV.Core.Logging;
	using IrrKlang;

	#region PluginInfo
	[PluginInfo(Name = "Irrklang", Category = "sound", Version = "1", Help = "Basic template with one value in/out", Tags = "")]
	#endregion PluginInfo
	public class Irrklang : IPluginEvaluate
	{
		//inputs
		#region fields & pins
		#pragma warning disable 0649, 0169
		[Input("Input", DefaultString = "hello c#")]
		ISpread<string> FInput;
		[Import()]
		ILogger Flogger;
		/// <summary>
		/// This engine is created once per node instance, so each Evaluate call checks and plays on
		/// the same engine.
		/// </summary>
		ISoundEngine engine = new ISoundEngine();

		#pragma warning restore
		#endregion fields & pins

		public void Evaluate(int SpreadMax)
		{
			// Checking first stops the file from being restarted or layered every frame; passing
			// true makes it loop.
			if (!engine.IsCurrentlyPlaying(@"C:\test.wav"))
				engine.Play2D(@"C:\test.wav", true);
			Flogger.Log(LogType.Debug, "Logging to Renderer (TTY)");	

		}
	}
}
