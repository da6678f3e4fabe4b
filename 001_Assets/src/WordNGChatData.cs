/*
 * Loads a list of blocked chat words and masks them in text with asterisks. create(InputStream)
 * reads one word per record and, outside Japanese, swaps in replacement words. find reports
 * whether any blocked word occurs. changeString masks each occurrence but first removes words
 * listed in GlobalResources.instance.wordOKData, so those are kept intact.
 */
using System;
using System.Collections.Generic;
using Avabel;

public class WordNGChatData : ICreate
{
	public int element_count;

	public WordNGChatElement[] elements;

	public WordNGChatData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream byteArrayInputStream = new ByteArrayInputStream(bytes, size);
		if (byteArrayInputStream == null)
		{
			return false;
		}
		bool result = create(byteArrayInputStream);
		byteArrayInputStream = null;
		return result;
	}

	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream fileDataInputStream = new FileDataInputStream(ist);
		fileDataInputStream.readHeader();
		element_count = fileDataInputStream.readInt();
		if (element_count > 0)
		{
			elements = new WordNGChatElement[element_count];
		}
		for (int i = 0; i < element_count; i++)
		{
			fileDataInputStream.seekElementAt(i);
			WordNGChatElement wordNGChatElement = (elements[i] = new WordNGChatElement());
			wordNGChatElement.NGWord = fileDataInputStream.readUtf8Len1();
			// Records carry no id, so keys use the 1-based position: the first record tries
			// "WordNGChats0001_1" and then "WordNGChats1_1".
			if (StringTable.languageType != LanguageType.Japanese && (StringTable.XlsDataDictionary.TryGetValue("WordNGChats" + string.Format("{0:0000}", i + 1) + "_1", out var value) || StringTable.XlsDataDictionary.TryGetValue("WordNGChats" + (i + 1) + "_1", out value)))
			{
				wordNGChatElement.NGWord = value;
			}
		}
		return true;
	}

	public void dispose()
	{
		if (elements != null)
		{
			for (int i = 0; i < element_count; i++)
			{
				if (elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// Ordinal substring test that returns true on the first blocked word found.
	/// </summary>
	public bool find(string str)
	{
		for (int i = 0; i < element_count; i++)
		{
			if (str.Contains(elements[i].NGWord))
			{
				return true;
			}
		}
		return false;
	}

	public string changeString(string str)
	{
		string text = str;
		List<string> list = new List<string>();
		List<int> list2 = new List<int>();
		int element_count = GlobalResources.instance.wordOKData.element_count;
		WordOKElement[] elements = GlobalResources.instance.wordOKData.elements;
		// Each allowed word is cut out repeatedly while its position is recorded, and num advances
		// only once that word no longer occurs. Every occurrence is therefore removed before
		// blocked words are masked.
		int num = 0;
		while (num < element_count)
		{
			int num2 = text.IndexOf(elements[num].OKWord);
			if (0 <= num2)
			{
				text = text.Remove(num2, elements[num].OKWord.Length);
				list2.Add(num2);
				list.Add(elements[num].OKWord);
			}
			else
			{
				num++;
			}
		}
		// Each blocked word is replaced by as many asterisks as it has characters, so the text
		// length does not change.
		for (int i = 0; i < this.element_count; i++)
		{
			if (text.Contains(this.elements[i].NGWord))
			{
				string text2 = string.Empty;
				for (int j = 0; j < this.elements[i].NGWord.Length; j++)
				{
					text2 += "*";
				}
				string nGWord = this.elements[i].NGWord;
				text = text.Replace(nGWord, text2);
			}
		}
		// Reversing puts the last-removed word first for reinsertion. If the text has become
		// empty, the word replaces it whole instead of being inserted.
		list2.Reverse();
		list.Reverse();
		for (int k = 0; k < list.Count; k++)
		{
			if (text.Length == 0)
			{
				text = list[k];
			}
			else
			{
				text = text.Insert(list2[k], list[k]);
			}
		}
		return text;
	}
}
