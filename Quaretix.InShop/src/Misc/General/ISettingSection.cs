/*
 * Declares a contract for reading, changing and saving values keyed by subsection and key.
 */
namespace Quaretix.InShop.Misc.General {
  using System;

  public interface ISettingSection {
    Object FindValue(String subsection, String key);

    void SetNewValue(String subsection, String key, Object value);

    void PrepareForUpdate();

    void Save();
  }
}
