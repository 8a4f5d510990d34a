/*
 * Whether a virtual tree node is shown or hidden.
 */
public enum VirualDomState {
	Show,
	Hide
}
