/*
 * Defines the model types and one serializer per concrete type. Each serializer derives from an
 * entity or value-object base and lists its properties in RegisterProperties as attributes,
 * elements or content. The two entity serializers also supply each item's id through GetIdForItem,
 * read from the item's Id property. The Board and Settings serializers mark their types as root
 * collections, and Settings also as a singleton. Note has two serializable subclasses, while
 * Unregistered gets no serializer here.
 */
using System.Collections.ObjectModel;

namespace Valrozo.Serialization.Xml.Tests
{
    // A small data model with its serializers, registered the way the application registers its
    // own: entities in root sets, a reference between roots, a collection of an abstract element
    // type and a singleton.
    public class Person
    {
        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Mentor has the same type as its owner, so one person can point to another person, or to
        /// itself.
        /// </summary>
        public Person Mentor { get; set; }
    }

    public class Team
    {
        public string Id { get; set; }
        public Person Leader { get; set; }
    }

    public abstract class Note
    {
    }

    public class TextNote : Note
    {
        public string Text { get; set; }
    }

    public class LinkNote : Note
    {
        public string Target { get; set; }
    }

    public class Board
    {
        public Board()
        {
            // The setter is private, so creating the collection here means Notes is never null
            // when read and can only be filled in place.
            Notes = new Collection<Note>();
        }

        public string Title { get; set; }
        public Collection<Note> Notes { get; private set; }
    }

    public class Settings
    {
        public string Theme { get; set; }
        public int MaxItems { get; set; }
    }

    /// <summary>
    /// Unregistered has no members and no serializer in this file.
    /// </summary>
    public class Unregistered
    {
    }

    public class PersonSerializer : EntityObjectSerializerBase<Person>
    {
        public PersonSerializer(IDataLayer dataLayer) : base(dataLayer) { }
        /// <summary>
        /// Returns Id unchanged, so a person with a null Id yields a null id.
        /// </summary>
        public override string GetIdForItem(Person item) { return item.Id; }
        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Id);
            Properties.AddElement(x => x.Name);
            Properties.AddElement(x => x.Mentor);
        }
    }

    public class TeamSerializer : EntityObjectSerializerBase<Team>
    {
        public TeamSerializer(IDataLayer dataLayer) : base(dataLayer) { }
        public override string GetIdForItem(Team item) { return item.Id; }
        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Id);
            Properties.AddElement(x => x.Leader);
        }
    }

    public class TextNoteSerializer : ValueObjectSerializerBase<TextNote>
    {
        public TextNoteSerializer(IDataLayer dataLayer) : base(dataLayer) { }
        protected override void RegisterProperties() { Properties.AddContent(x => x.Text); }
    }

    public class LinkNoteSerializer : ValueObjectSerializerBase<LinkNote>
    {
        public LinkNoteSerializer(IDataLayer dataLayer) : base(dataLayer) { }
        protected override void RegisterProperties() { Properties.AddAttribute(x => x.Target); }
    }

    public class BoardSerializer : ValueObjectSerializerBase<Board>
    {
        public BoardSerializer(IDataLayer dataLayer) : base(dataLayer) { }
        public override bool IsRootCollection { get { return true; } }
        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Title);
            // The collection's declared element type is the abstract Note, so its items are the
            // TextNote and LinkNote instances that have their own serializers.
            Properties.AddContent(x => x.Notes);
        }
    }

    public class SettingsSerializer : ValueObjectSerializerBase<Settings>
    {
        public SettingsSerializer(IDataLayer dataLayer) : base(dataLayer) { }
        public override bool IsRootCollection { get { return true; } }
        public override bool IsSingleton { get { return true; } }
        protected override void RegisterProperties()
        {
            Properties.AddAttribute(x => x.Theme);
            Properties.AddElement(x => x.MaxItems);
        }
    }
}
