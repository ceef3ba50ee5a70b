namespace Valrozo.ReqMan.Core.Wpf.Tests
{
    using System.Collections;
    using System.Linq;
    using System.Resources;
    using Microsoft.Practices.Prism.Events;
    using Unity;
    using Valrozo.Document.Model;
    using Valrozo.Document.Presentation;
    using Valrozo.Document.Repository;
    using Valrozo.ReqMan.Core.Wpf.Views;
    using Valrozo.ReqMan.Infrastructure.Tests;
    using Xunit;

    /// <summary>
    /// The guidance panel of the assessment page: the guide shipped beside the library and the
    /// styles its topics are shown with.
    /// </summary>
    public class GuidanceTests
    {
        [Fact]
        public void ShippedGuideGivesTheActiveSectionsTopicAndTheTopicItLinksTo()
        {
            var host = new ApplicationHost();
            var project = host.New(host.ShippedLibrary, "Press");
            var mediator = new RequirementMediator();
            var navigation = new RequirementNavigationViewModel(host.Container.Resolve<IEventAggregator>(), host.Session, mediator, new MenuRecorder());
            navigation.Selected = navigation.Items.First();

            // The repository the guidance panel takes from the project, asked as it asks on a
            // section change and on a link's click.
            var guide = project.ProjectServiceLocator.GetInstance<IPackageDocumentRepository>();
            Assert.IsType<PackageDocumentRepository>(guide);
            var topic = guide.GetTopicsByMapping(mediator.ActiveSectionId).Single();
            Assert.Equal("General", topic.DescendantsByType<InfoData>().Single().Title);
            var link = topic.DescendantsByType<HyperlinkData>().Single();
            var linked = guide.GetTopicByPath(link.Children.Single().Target);
            Assert.Equal("Guards", linked.DescendantsByType<InfoData>().Single().Title);
        }

        [Fact]
        public void PresentationAssemblyCarriesTheTopicStylesWhereTheVisitorMergesThem()
        {
            var assembly = typeof(CommentsDocumentVisitor).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Valrozo.Document.Presentation.g.resources")))
            {
                Assert.Contains("commentsdocumenttoflowdocument/documentstyles.baml", reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key));
            }
        }
    }
}
