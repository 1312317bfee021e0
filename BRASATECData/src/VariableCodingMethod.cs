/*
 * Lists variable coding schemes, numbered from 0 in declaration order, so None is 0.
 */
namespace BRASATEC.Data {
	public enum VariableCodingMethod : int {
		None,
		Effects,
		DummyTail,
		DummyHead,
		DummyFull
	}
}
