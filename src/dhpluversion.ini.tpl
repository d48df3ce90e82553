[DH]
Version={v}
