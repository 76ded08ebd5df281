/*
 * Contract for writing a list of strings to cloud storage and reading a list back.
 */
using System.Collections.Generic;

namespace Template.Core
{
    public interface ICloudManager
    {
		void SaveToCloud(IList<string> items);
		IList<string> LoadFromCloud();
    }
}
