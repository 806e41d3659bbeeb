using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace AppMail.Tests
{
	/// <summary>GTK is initialised once per run; every test class that makes widgets joins this collection.</summary>
	[CollectionDefinition ("Gtk")]
	public class GtkCollection : ICollectionFixture<GtkFixture>
	{
	}

	public class GtkFixture
	{
		public GtkFixture ()
		{
			Gtk.Application.Init ();
		}
	}
}
