namespace VVVV.Nodes
{
	using System;
	using System.ComponentModel.Composition;

	using VVVV.PluginInterfaces.V1;
	using VVVV.PluginInterfaces.V2;

	using VVVV.Core.Logging;
	using IrrKlang;

	[PluginInfo(Name = "Irrklang", Category = "sound", Version = "1", Help = "Basic template with one value in/out", Tags = "")]
	#region PluginInfo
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

		#pragma warning restore
		#endregion fields & pins

		public void Evaluate(int SpreadMax)
		{
			ISoundEngine engine = new ISoundEngine();
			engine.Play2D(@"C:\test.wav", true);
			Flogger.Log(LogType.Debug, "Logging to Renderer (TTY)");	

		}
	}
}
