/*
 * Carries a copied byte array plus a caller-supplied hash string; copying keeps later edits to the
 * caller's buffer out of NewData.
 */
using System; 

namespace MD5C 
{ 
	public class MD5ChangedEventArgs : EventArgs 
	{  
		public readonly byte[]	NewData;
		public readonly string	FingerPrint;

		public MD5ChangedEventArgs(byte[] data, string HashedValue)  
		{  
			byte[] d = new byte[data.Length];
			for(int i=0; i<data.Length; i++)
			{
				d[i] = data[i];
			}
			NewData = d;
			FingerPrint = HashedValue;
		}

		public MD5ChangedEventArgs(string data, string HashedValue)  
		{  
			byte[] d = new byte[data.Length];
			for(int i=0; i<data.Length; i++)
			{
				// The cast keeps each char's low byte, so U+0141 becomes 0x41.
				d[i] = (byte)data[i];
			}
			NewData = d;
			FingerPrint = HashedValue;
		}
	}
} 
