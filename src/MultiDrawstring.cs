using UnityEngine;
using Fleece;


// Used to create interactive speech/dialogue/narrative content.
public class MultiDrawstring : Fleece.Drawstring
{

	private int defaultContinuationBranch;

	public void SetDefaultContinuationBranch(int branch){
		defaultContinuationBranch = branch;
	}

	/// <summary>
	/// Starts at a passage. Text is parsed right away; a passage with no text jumps to link index
	/// start.
	/// </summary>
	public string Begin(Fleece.Passage startPassage, int start){
		// Marks the passage visited before the null check, so a null passage is passed to
		// MarkVisited too.
		Fleece.Story.settings.visited.MarkVisited(startPassage);
		if (startPassage == null)
			return "[[ERROR]]";

		_passage = startPassage;
		_timesContinued = 0;

		if (_passage.text.Length > 0)
		{
			leftover = _passage.text;
			return Continue(true);        
		}        
		else if(_passage.links.Count > 0){
			Debug.Log(_passage.links.Count);
			// start == 0 still indexes links[0]; links.Count is above zero here, so that is in
			// range.
			if(_passage.links.Count > start || start == 0)
				return Begin(_passage.links[start].passage);
		}
		return string.Empty;
	}

	// Continues fragment
	override internal string Continue(bool execute)
	{
		Story.settings.parser.Parse(this, execute, passage);

		// If something has been added to text, handle it
		// Acceptable states:
		// text is filled. 
		// or text is not filled, but we should continue

		if (text.Length > 0)     // If the Story parser returned something,
		{
			return text;                       // we must have hit an action node.
											   // ...because only action nodes return data.
		}
		else if(passage.links.Count > 0){
			// A single link is always followed; several links use the default branch when it is in
			// range, otherwise nothing is returned.
			if(passage.links.Count == 1){
				return Begin(passage.links[0].passage);
			}
			else if(passage.links.Count > defaultContinuationBranch){
				return Begin(passage.links[defaultContinuationBranch].passage);
			}
			else return string.Empty;
		}else{
			Debug.Log("empty2");
			return string.Empty;
		}
	}
}
