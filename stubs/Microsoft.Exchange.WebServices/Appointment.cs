// Stand-in for the calendar and task items of the Exchange Web Services client
// (Microsoft.Exchange.WebServices.Data); Save is Item's (see Item.cs).
using System;

namespace Microsoft.Exchange.WebServices.Data
{
	public class Appointment : Item
	{
		public Appointment (ExchangeService service) : base (service)
		{
		}

		public DateTime Start { get => (DateTime) (Get (nameof (Start)) ?? default (DateTime)); set => Set (nameof (Start), value); }

		public DateTime End { get => (DateTime) (Get (nameof (End)) ?? default (DateTime)); set => Set (nameof (End), value); }

		public string Location { get => (string) Get (nameof (Location)); set => Set (nameof (Location), value); }
	}

	public class Task : Item
	{
		public Task (ExchangeService service) : base (service)
		{
		}

		public DateTime? StartDate { get => (DateTime?) Get (nameof (StartDate)); set => Set (nameof (StartDate), value); }

		public DateTime? DueDate { get => (DateTime?) Get (nameof (DueDate)); set => Set (nameof (DueDate), value); }
	}
}
