/*
 * Numbers each feature kind, running from 0 to 26 without gaps, with Unknown as the zero default;
 * every value is set explicitly, so reordering members keeps their numbers.
 */
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.Parameter
{
	public enum FeatureTypes
	{
		Unknown = 0,
		Sketch = 1,
		Markup = 2,
		IntellipidSketch = 3,
		AnimationConfiguration = 4,
		AnimationDefinition = 5,
		Catalogue = 6,
		Symbol = 7,
		MarkupContainer = 8,
		Orm = 9,
		Spraying = 10,
		Comment = 11,
		View = 12,
		Package = 13,
		Folder = 14,
		CommentSvg = 15,
		Screenshot = 16,
		Photo = 17,
		TwoDToThreeD = 18,
		PointOfInterest = 19,
		Drawing = 20,
		Files = 21,
		MeasurementSnapshot = 22,
		IntelliPidLegendPositions = 23,
		IsolationPlan = 24,
		CataloguePlacement = 25,
		DrawingComment = 26
	}
}
