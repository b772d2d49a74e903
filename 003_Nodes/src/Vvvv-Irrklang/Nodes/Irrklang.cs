#region usings
using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;

using VVVV.Core.Logging;
using IrrKlang;
#endregion usings

namespace VVVV.Nodes
{
	#region PluginInfo
	[PluginInfo(Name = "Irrklang", Category = "sound", Version = "1", Help = "Basic template with one value in/out", Tags = "")]
	#endregion PluginInfo
	public class Irrklang : IPluginEvaluate
	{
		#region fields & pins
		/// <summary>
		/// Each slice names a sound to loop; a name already playing is not started again.
		/// </summary>
		[Input("Input", DefaultString="hello c#")]
		ISpread<string> FInput;

		[Import()]
		ILogger Flogger;
		/// <summary>
		/// One engine per node instance, kept across Evaluate calls so IsCurrentlyPlaying sees
		/// sounds started earlier.
		/// </summary>
		IrrKlang.ISoundEngine engine = new IrrKlang.ISoundEngine();

		#endregion fields & pins

		//called when data for any output pin is requested
		[STAThread]//It appears most irrKlang functions need to be called from a Single Thread
		public void Evaluate(int SpreadMax)
		{
			// play some sound using irrKlang. It will be mixed together
			// with other sounds if there are already sounds in the play list	
			for (int i = 0; i < SpreadMax; i++) if (!engine.IsCurrentlyPlaying(FInput[i])) engine.Play2D(FInput[i], true);
			//logger
			Flogger.Log(LogType.Debug, "Logging to Renderer (TTY)");
		}
	}
}
