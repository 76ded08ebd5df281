/*
 * Converts plain chemistry and exponent text into display forms using chained string.Replace
 * calls. There are two pipelines: ConvertAll writes exponents as HTML superscript tags, and
 * ConvertAll_iOS writes them as Unicode superscript digits. Both run the exponent pass first and
 * then the molecular-formula pass. Each Replace works on the previous step's output, so a longer
 * pattern must come before any shorter pattern that would consume part of it.
 */
namespace Template.Core.BusinessAccess {
	public static class ScientificStringFormatter {

		public static string ConvertMolecularFormula (this string s)
		{
			string ret = s;
			// A zero typed for the letter O is turned into the letter first, so the next steps
			// subscript it as well: "H20" becomes "H2O" and then "H₂O".
			ret = ret.Replace ("H20", "H2O");
			// This must run before the plain H2O rule. Otherwise "H2O2" would become "H₂O2" and
			// the trailing 2 would stay full size.
			ret = ret.Replace ("H2O2", "H₂O₂"); 
			ret = ret.Replace ("H2O", "H₂O"); 
			ret = ret.Replace ("SO4", "SO₄"); 

			return ret;
		}

		public static string ConvertScientificNotation (string s)
		{
			string ret = s;
				
			// for HTMLString
			ret = ret.Replace ("X10", "x10");

			// Caret forms are handled before bare-digit forms. For example, "3x10^5" becomes
			// "3x10<sup><small>5</small></sup>".
			ret = ret.Replace ("x10^1", "x10" + ToSuperscript ('1')); 
			ret = ret.Replace ("x10^2", "x10" + ToSuperscript ('2')); 
			ret = ret.Replace ("x10^3", "x10" + ToSuperscript ('3')); 
			ret = ret.Replace ("x10^4", "x10" + ToSuperscript ('4'));
			ret = ret.Replace ("x10^5", "x10" + ToSuperscript ('5'));
			ret = ret.Replace ("x10^6", "x10" + ToSuperscript ('6'));
			ret = ret.Replace ("x10^7", "x10" + ToSuperscript ('7'));
			ret = ret.Replace ("x10^8", "x10" + ToSuperscript ('8'));
			ret = ret.Replace ("x10^9", "x10" + ToSuperscript ('9'));

			// Bare-digit forms are caught too, so "x105" gives the same output as "x10^5". The
			// caret pass leaves "x10<", which these patterns do not match again.
			ret = ret.Replace ("x101", "x10" + ToSuperscript ('1')); 
			ret = ret.Replace ("x102", "x10" + ToSuperscript ('2')); 
			ret = ret.Replace ("x103", "x10" + ToSuperscript ('3')); 
			ret = ret.Replace ("x104", "x10" + ToSuperscript ('4'));
			ret = ret.Replace ("x105", "x10" + ToSuperscript ('5'));
			ret = ret.Replace ("x106", "x10" + ToSuperscript ('6'));
			ret = ret.Replace ("x107", "x10" + ToSuperscript ('7'));
			ret = ret.Replace ("x108", "x10" + ToSuperscript ('8'));
			ret = ret.Replace ("x109", "x10" + ToSuperscript ('9'));

			return ret;
		}

		public static string ConvertAll_iOS (string s)
		{
			return ConvertMolecularFormula (ConvertScientificNotation_iOS (s));
		}

		public static string ConvertScientificNotation_iOS (string s)
		{
			string ret = s;

			// Spaced and multiplication-sign forms are collapsed to "x10" with the leading space
			// removed. For example, "3 × 10^4" becomes "3x10^4" and then "3x10⁴".
			ret = ret.Replace (" × 10", "x10");
			ret = ret.Replace (" X 10", "x10");
			// The unspaced forms come after the spaced ones, so " × 10" loses its space instead of
			// leaving a stray space in front.
			ret = ret.Replace ("×10", "x10");
			ret = ret.Replace ("X10", "x10");

			ret = ret.Replace ("x10^1", "x10" + ToSuperscript_iOS ('1')); 
			ret = ret.Replace ("x10^2", "x10" + ToSuperscript_iOS ('2')); 
			ret = ret.Replace ("x10^3", "x10" + ToSuperscript_iOS ('3')); 
			ret = ret.Replace ("x10^4", "x10" + ToSuperscript_iOS ('4'));
			ret = ret.Replace ("x10^5", "x10" + ToSuperscript_iOS ('5'));
			ret = ret.Replace ("x10^6", "x10" + ToSuperscript_iOS ('6'));
			ret = ret.Replace ("x10^7", "x10" + ToSuperscript_iOS ('7'));
			ret = ret.Replace ("x10^8", "x10" + ToSuperscript_iOS ('8'));
			ret = ret.Replace ("x10^9", "x10" + ToSuperscript_iOS ('9'));

			// This works like the caret pass but for bare digits: "x107" becomes "x10⁷".
			ret = ret.Replace ("x101", "x10" + ToSuperscript_iOS ('1')); 
			ret = ret.Replace ("x102", "x10" + ToSuperscript_iOS ('2')); 
			ret = ret.Replace ("x103", "x10" + ToSuperscript_iOS ('3')); 
			ret = ret.Replace ("x104", "x10" + ToSuperscript_iOS ('4'));
			ret = ret.Replace ("x105", "x10" + ToSuperscript_iOS ('5'));
			ret = ret.Replace ("x106", "x10" + ToSuperscript_iOS ('6'));
			ret = ret.Replace ("x107", "x10" + ToSuperscript_iOS ('7'));
			ret = ret.Replace ("x108", "x10" + ToSuperscript_iOS ('8'));
			ret = ret.Replace ("x109", "x10" + ToSuperscript_iOS ('9'));

			return ret;
		}

		public static string ConvertAll (this string s)
		{
			return ConvertMolecularFormula (ConvertScientificNotation (s));
		}

		/// <summary>
		/// Wraps whatever character it is given in sup and small tags. The value is not checked to
		/// be a digit.
		/// </summary>
		static string ToSuperscript (char numericChar)
		{
			return "<sup><small>" + numericChar.ToString () + "</small></sup>";
		}

		/// <summary>
		/// Maps an ASCII digit to its Unicode superscript form. Any other character is returned
		/// unchanged.
		/// </summary>
		static string ToSuperscript_iOS (char numericChar)
		{
			switch (numericChar) {
			case '0':
				return '⁰'.ToString ();
			case '1':
				return '¹'.ToString ();
			case '2':
				return '²'.ToString ();
			case '3':
				return '³'.ToString ();
			case '4':
				return '⁴'.ToString ();
			case '5':
				return '⁵'.ToString ();
			case '6':
				return '⁶'.ToString ();
			case '7':
				return '⁷'.ToString ();
			case '8':
				return '⁸'.ToString ();
			case '9':
				return '⁹'.ToString ();
			default:
				return numericChar.ToString ();
			}
		}
	}
}
