// Stand-in for the I2 Localization asset: terms are read once from terms.txt beside the program (TERM<TAB>text; \n in text is a line break).
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		static Dictionary<string, string> terms;

		public static string Get(string Term)
		{
			if (terms == null)
			{
				terms = new Dictionary<string, string>();
				string path = Path.Combine(AppContext.BaseDirectory, "terms.txt");
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0)
							terms[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
					}
				}
			}
			string text;
			return Term != null && terms.TryGetValue(Term, out text) ? text : Term;
		}
	}
}
