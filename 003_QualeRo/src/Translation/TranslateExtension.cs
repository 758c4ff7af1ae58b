/*
 * XAML markup extension that turns a key into a binding on the Value of a new TranslationData, so
 * the displayed text follows language changes.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualeRo.Translation
{
    class TranslateExtension : MarkupExtension
    {
        private string _key;

        public TranslateExtension(string key)
        {
            _key = key;
        }

        [ConstructorArgument("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Each use makes its own TranslationData, which the binding holds as its Source.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            //return the binding
            return new Binding("Value") { Source = new TranslationData(_key) }
                .ProvideValue(serviceProvider);
        }
    }
}
