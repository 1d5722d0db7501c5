/*
 * Shows a printable preview of a set of entities and their descendants as a flow document, rebuilt
 * on load and whenever the image toggle changes; printing hands the viewer's current document to
 * its print routine.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Linq;


namespace RalviRo
{
    public partial class PrintPreviewDialog : Window
    {
		Entity[]	m_entities		= null;
	
		public PrintPreviewDialog( params Entity[] entities )
		{
            InitializeComponent();
			this.Loaded += PrintDialog_Loaded;
			m_entities = entities;
		}

		void PrintDialog_Loaded( object sender, RoutedEventArgs e )
		{
			App.CurrentApp.MainWindow = this;
			Update();	
		}

        public static FlowDocument GetFlowDocument( Entity[] entities, bool showImages )
        {
            FlowDocument document = new FlowDocument();

			// Roots are ordered by creation time, and each root is followed by itself and its
			// Entity descendants in creation order, one paragraph per entity.
			foreach( var _e in entities.OrderBy( _e => _e.Created ) )
			foreach (var node in _e.DescendantsAndSelf.OfType<Entity>().OrderBy(_n => _n.Created)) {

	            // create a new paragraph
                Paragraph paragraph = new Paragraph();

				// add date, title and text
				paragraph.Inlines.Add( new Run( node.Created.ToString("f") ) {FontStyle=FontStyles.Italic} );
				paragraph.Inlines.Add( new LineBreak() );
				paragraph.Inlines.Add( new Run( node.Title   ) {FontWeight=FontWeights.Bold});
				paragraph.Inlines.Add( new LineBreak() );
                paragraph.Inlines.Add( new Run( node.Text ) );

				// Each property goes on its own line as a bold key and colon followed by its value
				// string.
				foreach (var prop in node.Props) {
					paragraph.Inlines.Add( new LineBreak() );
					paragraph.Inlines.Add( new Run( prop.Key ) {
						FontWeight = FontWeights.Bold
					} );
					paragraph.Inlines.Add( new Run( ": "  ) {
						FontWeight = FontWeights.Bold
					} );
					paragraph.Inlines.Add( new Run( prop.ValueString ) );
				}
                // Only media of type RenderableMedia are added, each as its large image on a new
                // line.
                if (showImages)
                {
                    // add images
                    foreach (var media in node.Media.OfType<RenderableMedia>())
                    {
                        paragraph.Inlines.Add(new LineBreak());
                        paragraph.Inlines.Add(new System.Windows.Controls.Image() { Source = media.Large });
                    }
                }
				// add paragraph to document
				document.Blocks.Add( paragraph );
			}

            return document;
        }

        private void OnPrint(object sender, RoutedEventArgs e)
        {
            viewer.Print();
        }

		private void OnToggleImages(object sender, RoutedEventArgs e)
		{
			Update();
		}

		void Update()
		{
			// A null IsChecked, the toggle's indeterminate state, counts as unchecked; the whole
			// document is rebuilt rather than edited.
			viewer.Document = GetFlowDocument( m_entities, toggleButtonImages.IsChecked.GetValueOrDefault() );
		}
    }
}
