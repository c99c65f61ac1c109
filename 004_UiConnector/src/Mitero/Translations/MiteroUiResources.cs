/*
 * Data classes for one translation set: a language and product, its id/key/value messages, and a
 * list of missing entries; both lists start empty rather than null.
 */
using System.Collections.Generic;
using Mitero.Licensing;
using Mitero.Licensing.SweptPath;
using Mitero.Shared;
using Newtonsoft.Json;

namespace Mitero.Translations
{
    public class TranslationModel
    {
        public string Language { get; set; }
        public string Product { get; set; }
        public List<MessageModel> Messages { get; set; } = new List<MessageModel>();
        public List<string> Missing { get; set; } = new List<string>();
    }

    public class MessageModel
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
