/*
 * Loads typefaces from the app's assets on first request and keeps each in a dictionary keyed by
 * file name, so later requests reuse it. One shared instance, created on first access, backs three
 * properties that each pass a fixed file name to GetFont.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Xamarin.Forms;

namespace BRADENOR.Droid
{
	public class AndroidFontCache
	{
		private static AndroidFontCache instance;
		private readonly Dictionary<string, Typeface> cache;


		private AndroidFontCache()
		{
			cache = new Dictionary<string, Typeface>();
		}

		public static AndroidFontCache Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AndroidFontCache();
				}

				return instance;
			}
		}

		private Typeface GetFont(string fileName)
		{
			if (cache.ContainsKey(fileName))
			{
				System.Console.WriteLine("FontCache: HIT " + fileName);
				return cache[fileName];
			}


			// On a miss the file is read through Forms.Context, so that context must be set before
			// any property is first read.
			var font = Typeface.CreateFromAsset(Forms.Context.Assets, fileName);

			cache.Add(fileName, font);
			System.Console.WriteLine("FontCache: MISS " + fileName);

			return font;
		}

		public Typeface BoldFont
		{
			get
			{
				return GetFont("AvenirNextLTPro-Bold.ttf");
			}
		}
		public Typeface SemiboldFont
		{
			get
			{
				return GetFont("AvenirNextLTPro-Demi.ttf");
			}
		}

		public Typeface RegularFont
		{
			get
			{
				return GetFont("AvenirNextLTPro-Regular.ttf");
			}
		}
	}
}
