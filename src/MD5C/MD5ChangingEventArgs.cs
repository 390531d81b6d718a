/*
 * Carries only a private copy of incoming data, taken from bytes or from a string's chars, one
 * byte per char.
 */
using System; 

namespace MD5C 
{ 
	public class MD5ChangingEventArgs : EventArgs  
	{ 
		public readonly byte[] NewData;

		public MD5ChangingEventArgs(byte[] data)  
		{  
			byte[] d = new byte[data.Length];
			for(int i=0; i<data.Length; i++)
			{
				d[i] = data[i];
			}
			NewData = d;
		}

		public MD5ChangingEventArgs(string data)  
		{  
			byte[] d = new byte[data.Length];
			for(int i=0; i<data.Length; i++)
			{
				// Chars above 255 lose their high byte here.
				d[i] = (byte)data[i];
			} 
			NewData = d;
		}
	} 
} 
