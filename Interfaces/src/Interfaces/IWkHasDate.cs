/*
 * Single read-write DateTime, inherited by IWkDatePicker.
 */
using System;

namespace Interfaces
{
	public interface IWkHasDate
	{
		DateTime dateTime { get; set; }
	}
}
