/*
 * Plain data holders for user-interface translations: a language and product, a list of numbered
 * key/value messages, and a list of missing keys as plain strings.
 */
using System.Collections.Generic;

namespace Mitero.Translations
{
    public class TranslationModel
    {
        public string Language { get; set; }
        public string Product { get; set; }
        public List<MessageModel> Messages { get; set; }=new List<MessageModel>();
        public List<string> Missing { get; set; } = new List<string>();

    }

    public class MessageModel
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }

    }
}
