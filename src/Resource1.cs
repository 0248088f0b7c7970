using System.Drawing;
using System.Resources;

namespace Robo08Test
{
	/// <summary>
	/// Strongly typed access to the images of Resource1.resx (blank placeholders).
	/// </summary>
	internal class Resource1
	{
		private static ResourceManager	resourceMan = new ResourceManager("Robo08Test.Resource1", typeof(Resource1).Assembly);

		internal static Bitmap connect
		{
			get { return (Bitmap)resourceMan.GetObject("connect"); }
		}

		internal static Bitmap disconnect
		{
			get { return (Bitmap)resourceMan.GetObject("disconnect"); }
		}
	}
}
