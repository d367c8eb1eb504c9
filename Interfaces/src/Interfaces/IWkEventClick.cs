/*
 * Lets callers attach separate handlers for click and long click.
 */
using System;
namespace Interfaces
{
	public interface IWkEventClick
	{
		void AddClick(EventHandler click);

		void AddLongClick(EventHandler longClick);
	}
}
