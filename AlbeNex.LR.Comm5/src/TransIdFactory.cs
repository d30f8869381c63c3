/*
 * Hands out ascending integer ids from 1; Reset restarts the sequence.
 */
namespace AlbeNex.LR.Comm5
{
	internal class TransIdFactory
	{
		int _nNext = 1;

		public TransIdFactory()
		{
		}

		public int Next
		{
			get
			{
				return _nNext++;
			}
		}
		
		public void Reset()
		{
			_nNext = 1;
		}
	}
}
