/*
 * Sets the assembly's default MelbeNix namespace and declares two contracts: IRenderable, for
 * objects drawn into a WPF DrawingContext, and IResourceProvider, for id-keyed resource bytes,
 * metadata and storage.
 */
[assembly: MelbeNix.DefaultNamespace("urn:ralviro")]

namespace RalviRo
{
	using System;
	using System.Windows;
	using System.Windows.Markup;
	using System.Windows.Media;
	using Solratra;
	using MelbeNix;

	public interface IRenderable
	{
		ImageFormats GetFormat();

		Size GetSize();

		Boolean HasAnythingToRender { get; }

		void Render(System.Windows.Media.DrawingContext dc);

		string GetHash();
	}

	public interface IResourceProvider
	{
		Boolean ContainsResource(String id);

		Byte[] GetResource(String id);

		Byte[] GetChecksum(String id);

		String GetContentType(String id);

		Int64 GetLength(String id);

		String SetResource(String contentType, Byte[] data);
	}
}
