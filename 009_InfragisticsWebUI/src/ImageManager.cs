/*
 * Renders a list of image file names, plus an optional auxiliary list, as img tags inside hidden
 * div elements whose ids are the client ID followed by "_Images" or "_AuxImages". The indexer
 * reads the main list by position.
 */
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;

namespace Infragistics.Web.UI
{
	public class ImageManager
	{
		private string[] _imageList;
		private string _baseDirectory;
		private System.Collections.Generic.IList<string> _auxImages;

		public ImageManager(string baseDirectory, string[] imageList, IList<string> auxImages)
		{
			_baseDirectory = baseDirectory;
			_imageList = imageList;
			_auxImages = auxImages;
		}

		public string this[int index]
		{
			get
			{
				// Reads only the main list, so auxiliary images cannot be reached by index.
				return _imageList[index];
			}
		}

		public void RenderImages(HtmlTextWriter writer, string clientID)
		{
			// Attributes added before RenderBeginTag attach to the next tag, so the id and
			// display:none must be set before the div opens.
			writer.AddAttribute(HtmlTextWriterAttribute.Id, clientID + "_Images");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			foreach (string theImage in _imageList)
			{
				// The path is plain concatenation, so the base directory needs its own trailing
				// separator: "img/" + "a.gif" gives "img/a.gif", but "img" gives "imga.gif".
				writer.AddAttribute(HtmlTextWriterAttribute.Src, _baseDirectory + theImage);
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
				writer.Write(writer.NewLine);
			}

			writer.RenderEndTag();

			// A null or empty auxiliary list writes no second div, while the main div is written
			// first in either case.
			if (_auxImages == null || _auxImages.Count == 0)
				return;

			writer.AddAttribute(HtmlTextWriterAttribute.Id, clientID + "_AuxImages");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			foreach (string auxImage in _auxImages)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, _baseDirectory + auxImage);
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
				writer.Write(writer.NewLine);
			}

			writer.RenderEndTag();
		}
	}
}
