/*
 * Declares one persisted integer option; its DefaultValue attribute and field initializer both
 * give -1.
 */
using System.ComponentModel;

namespace Devart.SytaTor.CodeTemplates {
    #region CodeTemplatesOptions

    sealed class CodeTemplatesOptionGroup : OptionGroup {
        [Persistent]
        [DefaultValue(-1)]
        public int ShowTemplatePreview = -1;
    }

    #endregion
}
