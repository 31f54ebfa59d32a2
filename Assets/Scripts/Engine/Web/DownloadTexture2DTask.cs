/*
 * Turns a web-service response body into a Texture2D. HandleResult reads the image dimensions from
 * the bytes, creates a texture of that size and decodes the bytes into it. It then reports either
 * the texture or a fault through the base task's notifications.
 */
using System;
using System.IO;
using UnityEngine;
using UnityHttp;

namespace Assets.Scripts.Engine.Web
{
	/// <summary>
	/// Simple task which downloads a raw image file and creates a Texture2D instance from it.
 	/// </summary> 
	internal class DownloadTexture2DTask : WebServiceTask<Texture2D>
	{
 
		private const int WIDTH_INDEX = 16;
		private const int HEIGHT_INDEX = 20;
		
		public DownloadTexture2DTask(string url) : base(url){}
		
		protected override void HandleResult(Response response)
		{
			Byte[] bytes = response.bytes;
			// Any exception from here on, including one raised while reading the dimensions, is
			// reported as a fault carrying its message instead of propagating.
			try
			{
                Vector2 dimensions = ImageHelper.GetDimensions(bytes);
				int width = (int)dimensions.x;
				int height = (int)dimensions.y;
				
				var tex2D = new Texture2D(width, height);
                // LoadImage returns false when the bytes cannot be decoded, which becomes the
                // fault below.
                bool success = tex2D.LoadImage(response.bytes);

				if (success)
				{
					NotifyResult(tex2D);
				}
				else
				{
					NotifyFault("Problem!", null);
				}
			}
			catch (Exception e)
			{
				NotifyFault(e.Message, null);
			}
		}
 
		private static byte[] ReadBytes(Stream memoryStream, int offset, int count)
		{
			var data = new byte[count];
			memoryStream.Seek(offset, SeekOrigin.Begin);
			memoryStream.Read(data, 0, count);
			return data;
		}
	}

}
