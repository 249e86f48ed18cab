/*
 * Delegate that poses a question with three options, a default option and an icon style, returning
 * an int.
 */
#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

public delegate int QuestionHandler(
  string question,
  string option1,
  string option2,
  string option3,
  int defaultOption,
  uint iconStyle);
