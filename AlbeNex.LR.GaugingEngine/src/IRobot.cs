/*
 * Disposable robot with connect, disconnect and move toggling, plus connection and home status.
 */
using System;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface IRobot : IDisposable
	{
		bool AtHome { get; }
		bool Connected { get; }
		void Connect();
		void Disconnect();
		void ToogleMove();

		string Name { get; }
	}
}
